/*
 * Declares two empty components with no behaviour of their own.
 */
using UnityEngine;

public class FadeClippingController : MonoBehaviour
{
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}

public class FadeClippingHelper : MonoBehaviour
{
    

}
