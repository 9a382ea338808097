namespace DORNEVIO.Entities
{
    /// <summary>
    /// The result every model method hands back to its controller.
    /// </summary>
    public class Ret
    {
        public bool status { get; set; }
        public string message { get; set; }
        public dynamic data { get; set; }
        public bool? IstokenExpired { get; set; }
    }

    /// <summary>
    /// Reply of the Brand and CancelReason controllers: status, IstokenExpired, message, data.
    /// </summary>
    public class token<T1, T2, T3, T4>
    {
        public T1 status { get; set; }
        public T2 IstokenExpired { get; set; }
        public T3 message { get; set; }
        public T4 data { get; set; }

        public token(T1 status, T2 istokenExpired, T3 message, T4 data)
        {
            this.status = status;
            IstokenExpired = istokenExpired;
            this.message = message;
            this.data = data;
        }
    }

    /// <summary>
    /// Error reply of the Brand and CancelReason controllers: status and message.
    /// </summary>
    public class token<T1, T2>
    {
        public T1 status { get; set; }
        public T2 message { get; set; }

        public token(T1 status, T2 message)
        {
            this.status = status;
            this.message = message;
        }
    }
}
