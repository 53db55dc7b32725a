/*
 * A reward is a kind of item plus how many of it to grant.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Rewards {

    [Serializable]
    public struct Reward {

        [SerializeField]
        private RewardType type;

        [SerializeField]
        private int quantity;

        public RewardType Type {
            get {
                return type;
            }

            set {
                type = value;
            }
        }

        public int Quantity {
            get {
                return quantity;
            }

            set {
                quantity = value;
            }
        }

    }
}
