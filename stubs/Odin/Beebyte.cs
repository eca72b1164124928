// Stand-in for Beebyte Obfuscator's [Skip] attribute: marks members the obfuscator leaves alone; nothing to do here.
using System;

namespace Beebyte.Obfuscator
{
    public class SkipAttribute : Attribute
    {
    }
}
