public partial class CCXboxOneCloudSave : CCCloudSave
{
}
