/*
 * JSON row pairing a string id with a string value.
 */
using System;

namespace Ralnebex
{
    namespace Json
    {
        namespace JsonEntity
        {
            [Serializable]
            public class Id
            {
                public string id;
                public string value;
            }
        }
    }
}
