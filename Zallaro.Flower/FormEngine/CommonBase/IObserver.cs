namespace Zallaro.Flower.FormEngine.CommonBase
{
    /// <summary>
    /// Defined a Observer interface.
    /// </summary>
    public interface IObserver
    {
        /// <summary>
        /// abstract method for notify observer.
        /// </summary>
        /// <param name="p_intEvent">Event hashcode.</param>
        /// <param name="p_objSource">Notify Object</param>
        void Update(int p_intEvent, object p_objSource, object caller = null);
    }
}
