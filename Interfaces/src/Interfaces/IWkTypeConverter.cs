using System;

namespace Interfaces
{
    /// <summary>
    /// Converts source text into type, with id naming the target output format.
    /// </summary>
    public interface IWkTypeConverter
    {
        object Convert(int id, Type type, string source);
        // int id: Id for the target Output type
        // Type type: Type of return value for the converted value;
        // String source: value to convert
    }
}
