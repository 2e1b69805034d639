/*
 * An empty MonoBehaviour component with no fields or methods.
 */
using PELVIREX;
using protoUI;
using UnityEngine;
using UnityEngine.UI;

public class SwitchController : MonoBehaviour
{
}
