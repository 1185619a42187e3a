public partial class CCIosCloudSave : CCCloudSave
{
}
