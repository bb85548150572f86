using System;
using UnityEngine;
 
/// <summary>
/// 「flags」属性が付いた Enum 型の Attribute。
/// </summary>
/// <example>
/// [EnumFlagsAttribute] public  EAlphabet alphabetFlags;
/// </example>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum)]
public sealed class EnumFlagsAttribute : PropertyAttribute { }
