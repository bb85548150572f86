using UnityEngine;

/// <summary>
/// 入力取りまくる
/// </summary>
public class CreditInputModule : ApplicationInputModuleBase
{
}
