/*
 * Android sender that passes the message, URL and image path to a Java class through
 * AndroidJavaObject when PostSNS is called.
 */
using UnityEngine;

namespace Ralnebex.SnsModal.SnsSenderImpl
{
    //  Androidのための実装
    public class Android : ISnsSender
    {
        public string Message { private get; set; }
        public string ImagePath { private get; set; }
        public string Url { private get; set; }

        public void PostSNS()
        {
            ExecuteSender();
        }

        // SNS投稿アプリを呼び出す
        void ExecuteSender()
        {
            // A new Java object is created for each post, and the using block disposes the Java
            // reference.
            using (AndroidJavaObject ajo = new AndroidJavaObject("jp.co.pririmex.ralnebex3.postsns.AbstractSender"))
            {
                // The arguments go in the order message, URL, image path, which is not the order
                // the properties are declared in.
                ajo.Call("execShareWithImage", Message, Url, ImagePath);
            }
        }
    }
}
