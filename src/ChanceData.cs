using UnityEngine;

/// <summary>
/// One kind of spawned object: it joins the draw from its first level on, weighted by its chance.
/// </summary>
public class ChanceData
{
    public System.Type type;
    public int firstLevel;
    public float chance;

    public ChanceData(System.Type _type, int _firstLevel, float _chance)
    {
        type = _type;
        firstLevel = _firstLevel;
        chance = _chance;
    }

    /// <summary>
    /// Draws one of the kinds active at this level with UnityEngine.Random, or null where none is.
    /// </summary>
    public static System.Type ChooseRandom(ChanceData[] kinds, int level)
    {
        float total = 0;
        foreach (ChanceData kind in kinds)
        {
            if (level >= kind.firstLevel)
            {
                total += kind.chance;
            }
        }

        float draw = Random.Range(0f, total);
        System.Type chosen = null;
        foreach (ChanceData kind in kinds)
        {
            if (level >= kind.firstLevel)
            {
                chosen = kind.type;
                draw -= kind.chance;
                if (draw < 0)
                {
                    break;
                }
            }
        }
        return chosen;
    }
}
