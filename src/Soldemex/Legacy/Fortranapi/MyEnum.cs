/*
 * Flags enum marked serializable and native-accessible; Foo is the zero value.
 */
using System;

namespace Soldemex.Legacy.Fortranapi
{
    [Serializable]
    [Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
    [Flags]
    public enum MyEnum
    {
        Foo = 0,
        Bar = 1,
        Baz = 5,
        Boo = 6
    }
}
