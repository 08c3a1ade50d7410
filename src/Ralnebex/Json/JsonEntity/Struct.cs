/*
 * Root shape of the JSON master data, holding one list per table; guchi and exit_event rows arrive
 * grouped under header ids.
 */
using System.Collections.Generic;
using System;

namespace Ralnebex
{
    namespace Json
    {
        namespace JsonEntity
        {
            [Serializable]
            public class Struct
            {
                public List<Character> character;
                public List<Ending> ending;
                public List<Food> food;
                public List<GuchiHeader> guchi;
                public List<ExitEventHeader> exit_event;
                public List<Id> id;
                public List<Notification> notification;
                /// <summary>
                /// Inside this namespace, System names the JsonEntity.System class, not the System
                /// namespace.
                /// </summary>
                public List<System> system;
            }
        }
    }
}
