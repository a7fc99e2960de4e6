/*
 * Holds a reference to a TranslationData asset set in the inspector.
 */
using UnityEngine;

public class TranslationImporter : MonoBehaviour
{
    public TranslationData translationData;



}
