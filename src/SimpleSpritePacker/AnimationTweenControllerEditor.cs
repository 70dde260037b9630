/*
 * Serializable sprite-packing data: an action that adds or removes a resource, and sprite info
 * that takes its name from its target sprite or source and sorts by that name.
 */
using UnityEngine;



namespace SimpleSpritePacker
{
	[System.Serializable]
	public class SPAction
	{
		public enum ActionType
		{
			Sprite_Add,
			Sprite_Remove
		}
		
		public ActionType actionType;
		public Object resource;
		public SPSpriteInfo spriteInfo;
	}
	
	[System.Serializable]
	public class SPSpriteInfo : System.IComparable<SPSpriteInfo>
	{
		public UnityEngine.Object source;
		public UnityEngine.Sprite targetSprite;
		
		public string name
		{
			get
			{
				if (targetSprite != null) return targetSprite.name;
				else if (source != null) return source.name;
				else return string.Empty;
			}
		}
		
		public Vector2 sizeForComparison
		{
			get
			{
				// A source that is set takes priority, so a source that is neither Texture2D nor
				// Sprite yields zero even when targetSprite is set.
				if (source != null)
				{
					if (source is Texture2D) return new Vector2((source as Texture2D).width, (source as Texture2D).height);
					else if (source is Sprite) return (source as Sprite).rect.size;
				}
				else if (targetSprite != null) return targetSprite.rect.size;
				return Vector2.zero;
			}
		}
		
		public int CompareTo(SPSpriteInfo other)
		{
			// string.CompareTo uses the current culture's ordering.
			return name.CompareTo(other.name);
		}
	}
}
