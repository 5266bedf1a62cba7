/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behaviour itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreLanguageFont : MonoBehaviour
{


}
