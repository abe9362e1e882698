/*
 * Names the three coordinate axes; the lowercase names are aliases with the same values.
 */
using System.Xml.Serialization;

namespace ParcelFilling.ParcelInterfaces
{
    public enum Axis
    {
        X = 0, Y = 1, Z = 2,
        x = X, y = Y, z = Z
    }
}
