/*
 * Collects, from every assembly loaded in an AppDomain, each type assignable to a given interface
 * or base type, leaving out that type itself.
 */
using System;
using System.Linq;

namespace GarriRa
{
    public static class OrientationOverrideReflection
    {
        public static Type[] GetTypeWithInterface(this AppDomain aAppDomain, Type aInterfaceType)
        {
            return
            (
                from assembly in aAppDomain.GetAssemblies()
                from type in assembly.GetTypes()
                where aInterfaceType.IsAssignableFrom(type)
                where type != aInterfaceType // We remove the own interface
                select type
            ).ToArray();
        }
    }
}
