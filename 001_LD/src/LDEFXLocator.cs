/*
 * Adds nothing to EFXLocator; it is the type that LDEFXLocaleChunk's slot lookup returns.
 */
using UnityEngine;

using CALDATO;

public class LDEFXLocator : EFXLocator
{
    
}
