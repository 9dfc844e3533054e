/*
 * A MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace RaceCentral.UI
{
    public class Dialog : MonoBehaviour
    {
    
    }
}
