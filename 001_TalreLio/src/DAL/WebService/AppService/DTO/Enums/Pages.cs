namespace TalreLio.DAL.WebService.AppService.DTO.Enums
{
    public enum Pages
    {
        Android,
        iOS
    }
}
