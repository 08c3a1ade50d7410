/*
 * JSON system row pairing a string id with a message; the class name hides the System namespace
 * for code inside JsonEntity.
 */
using System;

namespace Ralnebex
{
    namespace Json
    {
        namespace JsonEntity
        {
            [Serializable]
            public class System
            {
                public string id;
                public string message;
            }
        }
    }
}
