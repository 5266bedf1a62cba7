// Stand-in for LitJson's IJsonWrapper and JsonType: what a JSON value is and how it writes itself.
namespace LitJson
{
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean,
    }

    public interface IJsonWrapper
    {
    }
}
