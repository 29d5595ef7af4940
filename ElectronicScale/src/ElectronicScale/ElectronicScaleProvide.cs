/*
 * Static factory that returns a new ElectronicScaleClass on every call, never a shared instance.
 */
namespace ElectronicScale
{
    using Pelvavia.Catering.Infrastructure.Packages.ElectronicScale;

    public class ElectronicScaleProvide
    {
        public static ElectronicScaleClass getElectronicScaleClass()
        {
            return (new ElectronicScaleClass());
        }
    }
}
