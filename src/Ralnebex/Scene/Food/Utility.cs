/*
 * Loads a food sprite by formatting its id to two digits, e.g. id 7 gives
 * "Textures/oden/od2_01_07".
 */
using Ralnebex.Json;
using Ralnebex.SaveData.Entity;
using UnityEngine;

namespace Ralnebex.Scene.Food
{
    public class Utility
    {
        private const string ODEN_RESOURCE = "Textures/oden/od2_01_{0:D2}";

        public static Sprite GetOdenSprite(int odenId)
        {
            return Resources.Load<Sprite>(string.Format(ODEN_RESOURCE, odenId));
        }
    }
}
