/*
 * Marks a skill tree node GameObject with the ID used to look up its SkillDB data.
 */
using UnityEngine;

public class SkillDataHeader : MonoBehaviour
{
  public string ID;
}
