/*
 * Sender that only logs the message, image path and URL it was given to the Unity console.
 */
using UnityEngine;

namespace Ralnebex.SnsModal.SnsSenderImpl
{
    public class Dummy : ISnsSender
    {
        public string Message { private get; set; }
        public string ImagePath { private get; set; }
        public string Url { private get; set; }

        public void PostSNS()
        {
            LogToConsole();
        }

        void LogToConsole()
        {
            // Values that were never set are formatted as empty text in the log line.
            Debug.Log(string.Format(
                "SnsSender Invoked:\n  Message: {0}\n  ImagePath: {1}\n  Url: {2}", Message, ImagePath, Url
            ));
        }
    }
}
