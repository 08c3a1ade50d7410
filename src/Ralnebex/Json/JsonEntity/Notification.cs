/*
 * JSON notification row: a numeric id and its message text.
 */
using System;

namespace Ralnebex
{
    namespace Json
    {
        namespace JsonEntity
        {
            [Serializable]
            public class Notification
            {
                public int id;
                public string message;
            }
        }
    }
}
