/*
 * Contract for looking up connection strings by name, with two fixed lookups and a reload.
 */
namespace Zallaro.Flower.SystemFramework
{
	public interface IConnectionPool
	{
        string GetConnectionString(string name);
        string GetOnlineConnectionString();
        string GetFlowERConnectionString();
		bool Refresh();
	}
}
