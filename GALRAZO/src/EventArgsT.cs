namespace GALRAZO
{
    /// <summary>
    /// Carries one value of any type with an event.
    /// </summary>
    public class EventArgsT<T> : EventArgs
    {
        public T Data { get; set; }

        public EventArgsT(T data)
        {
            Data = data;
        }
    }
}
