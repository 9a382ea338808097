namespace DORNEVIO.Models
{
    //<summary>
    // User Model used for save and retrieve database values
    //</summary>

    public partial class UserModel : DORNEVIO.Helpers.MasterModel
    {
    }
}
