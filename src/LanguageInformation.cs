/*
 * Declares a MonoBehaviour with no members.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LanguageInformation : MonoBehaviour
{

}
