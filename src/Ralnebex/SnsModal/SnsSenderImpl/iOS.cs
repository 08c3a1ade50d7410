/*
 * iOS sender that stores the values it is given, while PostSNS returns without doing anything.
 */
namespace Ralnebex.SnsModal.SnsSenderImpl
{
    //	今は利用しない
    public class iOS : ISnsSender
    {
        public string Message { private get; set; }
        public string ImagePath { private get; set; }
        public string Url { private get; set; }

        public void PostSNS()
        {
        }
    }
}
