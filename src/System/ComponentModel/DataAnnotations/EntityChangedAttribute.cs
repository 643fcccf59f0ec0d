/*
 * Marks a class or interface, and the types derived from it, with one on/off flag that defaults to
 * true.
 */
using System;

namespace System.ComponentModel.DataAnnotations;

/// <summary>
/// 实体更改标识，如果配置为true，那么当标识的实体或成员发生变更时，会触发CHANGE接口
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true, AllowMultiple = false)]
public class EntityChangedAttribute(bool isEnabled = true) : Attribute
{
    public bool IsEnabled { get; set; } = isEnabled;
}
