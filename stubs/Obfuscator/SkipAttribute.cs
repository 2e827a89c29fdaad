// Stand-in for Beebyte.Obfuscator's Skip attribute, which only tells the obfuscator to leave a
// member's name alone.
using System;

namespace Beebyte.Obfuscator
{
    [AttributeUsage(AttributeTargets.All)]
    public class SkipAttribute : Attribute { }
}
