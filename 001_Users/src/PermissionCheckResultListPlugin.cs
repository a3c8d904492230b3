/*
 * Declares an empty class with no native imports or other members.
 */
using UnityAOT;
using UnityPlugin;

namespace Users
{
	public class PermissionCheckResultListPlugin 
	{
	}
}
