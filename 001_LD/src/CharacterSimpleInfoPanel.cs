/*
 * Adds no members to BasePanel; all of its behavior is inherited.
 */
using UnityEngine;

public class CharacterSimpleInfoPanel : BasePanel
{
}
