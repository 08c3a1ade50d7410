// Stand-in for UnityEngine.JsonUtility: hands on to System.Text.Json over public fields, enums from
// numbers. As the engine's serializer does, a string or list field left out comes back empty.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            var result = JsonSerializer.Deserialize<T>(json, options);
            FillEmpty(result);
            return result;
        }

        static void FillEmpty(object obj)
        {
            if (obj == null || obj is string || obj.GetType().IsPrimitive || obj.GetType().IsEnum) return;
            if (obj is IList list)
            {
                foreach (var item in list) FillEmpty(item);
                return;
            }
            foreach (var f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var value = f.GetValue(obj);
                if (value == null && f.FieldType == typeof(string)) f.SetValue(obj, "");
                else if (value == null && typeof(IList).IsAssignableFrom(f.FieldType))
                    f.SetValue(obj, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                else FillEmpty(value);
            }
        }
    }
}
