public partial class CCXboxOneAchievements : CCAchievements
{
}
