/*
 * Declares a tutorial type that adds nothing to its base.
 */
using UnityEngine;

public class TutorialImplementationBasketball : TutorialImplementation
{
    
}
