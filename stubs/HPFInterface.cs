// Stand-in for the outside recording library's top-level HPFInterface types, which the JsonLite
// files name as HPFInterface.X. Only the members that RenveVo uses are here.
namespace HPFInterface
{
    public enum HpfChannelType
    {
        AnalogInput,
        DigitalInput,
        AnalogOutput,
        DigitalOutput
    }

    public enum ChannelDataType
    {
        Single,
        Int32
    }

    /// <summary>
    /// The generic part of a recording's header; RenveVo reads none of its fields.
    /// </summary>
    public class GenericHeader
    {
    }
}
