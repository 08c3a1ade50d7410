/*
 * Write-only contract: set the message, image path and URL, then call PostSNS.
 */
namespace Ralnebex.SnsModal
{
    public interface ISnsSender
    {
        string Message { set; }
        string ImagePath { set; }
        string Url { set; }

        void PostSNS();
    }
}
