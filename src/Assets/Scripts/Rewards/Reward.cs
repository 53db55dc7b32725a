using UnityEngine;

namespace Assets.Scripts.Rewards {

    public struct Reward {

        private RewardType type;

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
