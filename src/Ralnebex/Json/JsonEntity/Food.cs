/*
 * JSON food row with an implicit conversion to Entity.Food.
 */
using System;

namespace Ralnebex
{
    namespace Json
    {
        namespace JsonEntity
        {
            [Serializable]
            public class Food
            {
                public int id;
                public string name;
                public string detail;
                public int cost_price;
                public int sell_price;
                public int release_conditions;

                public static implicit operator Ralnebex.Json.Entity.Food(Food f)
                {
                    // Copies name, detail, both prices and release_conditions. This class has no
                    // image_index, so the converted food keeps 0 there, and id is dropped.
                    return new Ralnebex.Json.Entity.Food
                    {
                        name = f.name,
                        detail = f.detail,
                        cost_price = f.cost_price,
                        sell_price = f.sell_price,
                        release_conditions = f.release_conditions,
                    };
                }
            }
        }
    }
}
