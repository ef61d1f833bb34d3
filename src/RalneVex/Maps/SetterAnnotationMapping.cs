/*
 * Three values, Ok, OkCancel and YesNo, numbered zero to two.
 */
namespace RalneVex.Maps
{
    internal enum SetterAnnotationMapping
    {
        Ok,
        OkCancel,
        YesNo
    }
}
