/*
 * A component whose Start and Update methods do nothing.
 */
using UnityEngine;


public class ModulesSharedScript : MonoBehaviour
{

	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
}
