/*
 * Makes deep copies through JSON, so that a copy shares nothing with its source.
 */
using Newtonsoft.Json;

public static class ObjectCopier
{
    public static T Clone<T>(T source)
    {
        return source == null ? default : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
    }
}
