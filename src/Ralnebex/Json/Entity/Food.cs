/*
 * Food master record; the conversion from JsonEntity.Food sets neither id nor image_index, so
 * image_index stays 0.
 */
namespace Ralnebex
{
    namespace Json
    {
        namespace Entity
        {
            public class Food
            {
                public string name;
                public string detail;
                public int cost_price;
                public int sell_price;
                public int release_conditions;
                public int image_index;
            }
        }
    }
}
