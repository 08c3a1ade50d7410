namespace Ralnebex
{
    namespace Json
    {
        namespace Entity
        {
            /// <summary>
            /// Pop and regular level; the values 1-4 are cast from counts and used in file names.
            /// </summary>
            public enum PopLevel
            {
                LV1 = 1,
                LV2 = 2,
                LV3 = 3,
                LV4 = 4,
            }
        }
    }
}
