/*
 * Per-object ground material settings, serialized by Unity, plus a static table that maps each
 * material type to a Wwise LANDMATERIAL switch ID and a break effect name. The table is filled
 * once in the static constructor. The two lookups index it directly and throw KeyNotFoundException
 * for any type without an entry, including SameMain.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MaterialParam
{
    public enum MaterialType
    {
        HardStone = 0,
        MetalStone = 1,
        HardMetal = 2,
        SandStone = 3,
        ThroughMetal = 4,
        Lava = 5,
        /// <summary>
        /// Default for footStepType; it has no entry in the table.
        /// </summary>
        SameMain = 4096,
    }

    public struct MaterialData
    {
        public uint wwiseMaterialID;
        public string breakEffect;

        public MaterialData(uint wwiseMaterialID, string breakEffect)
        {
            this.wwiseMaterialID = wwiseMaterialID;
            this.breakEffect = breakEffect;
        }
    }

    private static Dictionary<MaterialType, MaterialData> MaterialDatas;

    public MaterialType mainType = MaterialType.HardStone;
    public MaterialType footStepType = MaterialType.SameMain;

    static MaterialParam()
    {
        Dictionary<MaterialType, MaterialData> dic =
            new Dictionary<MaterialType, MaterialData>();

        dic.Add(MaterialType.HardStone, new MaterialData(
            AK.SWITCHES.LANDMATERIAL.SWITCH.M_HARD_STONE, "concrete"));

        dic.Add(MaterialType.HardMetal, new MaterialData(
            AK.SWITCHES.LANDMATERIAL.SWITCH.M_HARD_METAL, "metal"));

        dic.Add(MaterialType.SandStone, new MaterialData(
            AK.SWITCHES.LANDMATERIAL.SWITCH.M_SAND_STONE, "concrete"));

        dic.Add(MaterialType.MetalStone, new MaterialData(
            AK.SWITCHES.LANDMATERIAL.SWITCH.M_METAL_STONE, "metal"));

        dic.Add(MaterialType.ThroughMetal, new MaterialData(
            AK.SWITCHES.LANDMATERIAL.SWITCH.M_THROUGH_METAL, "concrete"));
        
        // Lava shares the sand-stone switch ID but uses its own break effect.
        dic.Add(MaterialType.Lava, new MaterialData(
            AK.SWITCHES.LANDMATERIAL.SWITCH.M_SAND_STONE, "boss01"));

        MaterialDatas = dic;
    }

    public static uint GetWwiseMaterialID(MaterialType type)
    {
        return MaterialDatas[type].wwiseMaterialID;
    }
    
    public static string GetBreakEffectType(MaterialType type)
    {
        return MaterialDatas[type].breakEffect;
    }
}
