/*
 * JSON exit events grouped under header ids, each event convertible to Entity.ExitEvent.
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
            public class ExitEventHeader
            {
                public int id;
                public List<ExitEvent> exit_event;
            }

            [Serializable]
            public class ExitEvent
            {
                public int id;
                public int feel_lv;
                public string talk;
                public Ralnebex.Json.Entity.TalkType talk_type;

                public static implicit operator Entity.ExitEvent(ExitEvent c)
                {
                    // Copies feel_lv, talk and talk_type but not id. talk_type is already the enum
                    // here, so it needs no parsing.
                    return new Entity.ExitEvent
                    {
                        feel_lv = c.feel_lv,
                        talk = c.talk,
                        talk_type = c.talk_type,
                    };
                }
            }
        }
    }
}
