using System;
using System.Data;

namespace BusinessLogicLayer
{
    // Conversions and number/date formats the pages use.
    public class Converter
    {
    }
}
