/*
 * Wraps Newtonsoft.Json so callers convert objects to and from JSON text with default serializer
 * settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Veldavio.IO
{
    public class Stream
    {
        public static string ToJson(object o)
        {
            return JsonConvert.SerializeObject(o);
        }
        public static object ToObject(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type);
        }
    }
}
