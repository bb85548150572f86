/*
 * Links a GameObject back to the JavelinObject that created it.
 */
using UnityEngine;

public class JavelinRespons : MonoBehaviour {
	public JavelinObject javelinObject { get; set; }
}
