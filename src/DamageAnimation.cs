/*
 * Empty component; Start and Update do nothing.
 */
using UnityEngine;

public class DamageAnimation : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
}
