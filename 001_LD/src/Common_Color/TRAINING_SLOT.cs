/*
 * Holds fixed colors for training slots 0 to 4, kept in static fields that any code can read or
 * reassign.
 */
using UnityEngine;

namespace Common_Color
{
    public struct TRAINING_SLOT
    {
        public static Color SLOT_0 = new Color(0.75686276f, 0.5372549f, 0.31764707f);
        public static Color SLOT_1 = new Color(0.31764707f, 0.70980394f, 0.75686276f);
        public static Color SLOT_2 = new Color(0.7411765f, 0.76862746f, 0.3254902f);
        public static Color SLOT_3 = new Color(0.40392157f, 0.43137255f, 1f);
        public static Color SLOT_4 = new Color(1f, 0.40392157f, 0.40392157f);
    }
}
