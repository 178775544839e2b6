/*
 * Serializable plain data record holding a part's object, mass, break chance and attachment
 * fields.
 */
namespace HiddenUnits
{
    [System.Serializable]
    public class BreakablePart
    {
        public float mass;
        public UnityEngine.GameObject part;
        public int attachedPart;
        public bool hasAttachedPart;
        public float breakChance;
    }
}
