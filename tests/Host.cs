using System.IO;
using System.Linq;
using System.Reflection;
using Verse;
using Xunit;

// Boots the stand-in game once, as the example does, plus the other mods' stand-ins in stubs/Mods.
public class Host
{
    public Host()
    {
        string others = Path.Combine(Root.RepoDir, "stubs", "Mods");
        Root.Boot((Directory.Exists(others) ? Directory.GetDirectories(others) : new string[0]).Concat(Root.TheTenMods));
    }

    // A mod's method, reached as the host reaches it: through the loaded assembly.
    public static object Call(string typeName, string method, params object[] args) =>
        HarmonyLib.AccessTools.Method(HarmonyLib.AccessTools.TypeByName(typeName), method).Invoke(null, args);
}

[CollectionDefinition("host")]
public class HostCollection : ICollectionFixture<Host> { }
