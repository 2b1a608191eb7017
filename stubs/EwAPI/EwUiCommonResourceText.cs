// Stand-in for the host's EwAPI library: only the common resource text that ECPDownloader asks for.
// Each name is the key line of that text in CommonResources.ecpres.
namespace EwAPI
{
    public enum EwUiCommonResourceText
    {
        k_EW_STR_ECP_IMPORT_PROCESS_STATUS_DOWNLOAD
    }
}
