/*
 * Maps the three NColumnType values to the CLR types int, double and string, and
 * GetCorrespondingClass gives the same result by delegating to GetRuntimeType.
 */
using System;

namespace Soldemex.TableProcessing {
    public static class NColumnTypeExtensionMethods {
        public static Type GetRuntimeType(this NColumnType self) {
            switch (self) {
                case NColumnType.Integer:
                    return typeof (int);
                case NColumnType.Double:
                    return typeof (double);
                case NColumnType.String:
                    return typeof (string);
                default:
                    // Any other value, such as an undefined integer cast to the enum, throws
                    // rather than returning null.
                    throw new SoldemexException(string.Format("Unknown type {0}", self));
            }
        }

        public static Type GetCorrespondingClass(this NColumnType self) {
            return self.GetRuntimeType();
        }
    }
}
