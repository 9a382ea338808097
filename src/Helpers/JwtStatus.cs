namespace DORNEVIO.Helpers.JWT
{
    /// <summary>
    /// The user a validated token names.
    /// </summary>
    public class JwtStatus
    {
        public int UserId { get; set; }
    }
}
