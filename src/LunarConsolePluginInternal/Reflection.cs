/*
 * Predicates for filtering methods by MethodInfo and types by Type.
 */
using System;
using System.Reflection;

namespace LunarConsolePluginInternal
{
    public delegate bool ListMethodsFilter( MethodInfo method );
    public delegate bool ReflectionTypeFilter( Type type );
}
