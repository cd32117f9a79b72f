/*
 * Start and Update are empty, so this behaviour does nothing.
 */
using UnityEngine;

public class GuideUIElement : MonoBehaviour
{

	void Start()
    {
        
    }

    void Update()
    {
        
    }
}
