// Inspector colouring only; no behaviour.
public class ColorBackground : System.Attribute
{
    public enum ColorType { DebugOnly, ModelDependent }

    public ColorBackground(ColorType type)
    {
    }
}
