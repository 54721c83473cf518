// Part of the stand-in for the game: defs, the def database, logging, translation and mod classes.
using System;

namespace RimWorld;

[AttributeUsage(AttributeTargets.Class)]
public class DefOf : Attribute { }

public static class DefOfHelper
{
    public static void EnsureInitializedInCtor(Type defOf) { }
}
