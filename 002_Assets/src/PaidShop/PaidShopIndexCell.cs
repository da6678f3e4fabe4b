/*
 * Shop index cell component whose Start and Update do nothing.
 */
using UnityEngine;

namespace PaidShop
{
	public class PaidShopIndexCell : MonoBehaviour
	{

	    void Start()
	    {
	
	    }
	
	    void Update()
	    {
	
	    }
    }
}
