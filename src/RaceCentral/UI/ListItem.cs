/*
 * Empty MonoBehaviour base that lets every row type share one type.
 */
using UnityEngine;

namespace RaceCentral.UI
{
    public class ListItem : MonoBehaviour
    {
    }
}
