/*
 * A component with no behaviour beyond an empty constructor.
 */
using UnityEngine;

namespace Welrinor
{
    public class AndroidOnly : MonoBehaviour
    {
        public AndroidOnly ()
        {
        }
    }
}
