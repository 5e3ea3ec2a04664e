/*
 * Groups inspector-assigned UI references for the supporter, equipment, summon and pet shop
 * panels. Serializable lets Unity store each class as a nested field of a component.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    [Serializable]
    public class GUISupporterShop
    {
        public GameObject[] shopItemList = null;
        public UITexture bannerImage = null;
    }

    [Serializable]
    public class GUIEquipShop
    {
        public UIToggle[] toggle = null;
    }

    [Serializable]
    public class GUISummonShop
    {
        public UIToggle[] toggle = null;
    }

    [Serializable]
    public class GUISummonPet
    {
        public UITexture bannerImage = null;
        public UILabel rShardAmount = null;
        public GameObject[] petItems = null;
    }
}
