/*
 * PlayMaker selectors for an action's owner, its FSM, event and variable targets, and the variable
 * type to pick. Each starts with Owner or Any at 0, so an unset choice selects the owner or any
 * type.
 */
namespace HutongGames.PlayMaker.Ecosystem.Utils  
	{   
		public enum OwnerSelectionOptions  
		{ 		
			Owner,
			SpecifyGameObject		
		}
		
		public enum ProxyFsmTarget  
		{ 
			Owner,
			GameObject,
			FsmComponent		
		}
		
		public enum ProxyEventTarget  
		{ 
			Owner,
			GameObject,
			BroadCastAll,	
			FsmComponent
		}
		
		public enum ProxyFsmVariableTarget  
		{ 
			Owner,
			GameObject,
			GlobalVariable,
			FsmComponent		
		}
	
		public enum VariableSelectionChoice  
		{
			Any,
			Float,
			Int,
			Bool,
			GameObject,
			String,
			Vector2,
			Vector3,
			Color,
			Rect,
			Material,
			Texture,
			Quaternion,
			Object,
			Array,
			Enum						
		}
}
