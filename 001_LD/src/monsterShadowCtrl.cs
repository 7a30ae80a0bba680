using UnityEngine;

/// <summary>
/// Marks a monster's own simple blob shadow object; CharacterGenerator.InitShadow turns it off
/// when the character gets a projected shadow.
/// </summary>
public class monsterShadowCtrl : MonoBehaviour
{
}
