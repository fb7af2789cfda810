/*
 * Debug helpers that take any object, with an option limiting output to locally declared members.
 * The method bodies shown do no work.
 */
using System;

namespace Nix
{
    public class Dbg
    {
        public Dbg()
        {

        }

        public static void DebugMe(object obj, bool declaredLocalyOnly)
        {
        }
        public static void DebugMe(object obj)
        {
        }

        private static string GetProperties(object obj, bool declaredLocalyOnly)
        {
            return String.Empty;
        }
    }
}
