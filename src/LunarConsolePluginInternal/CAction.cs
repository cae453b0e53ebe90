/*
 * Internal predicate that accepts or rejects a CAction by returning bool.
 */
using System.Linq.Expressions;
using UnityEngine;

namespace LunarConsolePluginInternal
{
    internal delegate bool CActionFilter( CAction action );
}
