/*
 * Lets a ScrollRect nested inside another EndPointPassingScrollRect share each drag and scroll
 * delta with its ancestors. Awake finds the nearest ancestor of this type, and GetClampedDelta on
 * that ancestor keeps only the delta components its content can still move along. Each event
 * handler then routes by that clamped delta: zero keeps the whole event here, two non-zero axes
 * hand the whole event to ancestors, and one axis splits it so this rect takes the remainder and
 * ancestors the clamped part. Without such an ancestor, the rect acts as a plain ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu ("UI/Extensions/EndPointPassingScrollRect")]
	public class EndPointPassingScrollRect : ScrollRect
	{
		private EndPointPassingScrollRect parentScrollRect = null;
		
		public EndPointPassingScrollRect()
		{
		}
		
		public void Awake()
		{
			Transform parent_scroll_rect = base.transform.parent;
			// The loop stops at the first match, so parentScrollRect is the closest ancestor and
			// stays null for the outermost rect.
			while (parent_scroll_rect != null && parentScrollRect == null)
			{
				parentScrollRect = parent_scroll_rect.gameObject.GetComponent<EndPointPassingScrollRect>();
				parent_scroll_rect = parent_scroll_rect.parent;
			}
		}
		
		private void DoForParents<T>(System.Action<T> action) where T : IEventSystemHandler
		{
			// Visits every ancestor up to the root and calls each component implementing T, not
			// just parentScrollRect.
			Transform parent = base.transform.parent;
			while (parent != null)
			{
				Component[] components = parent.GetComponents<Component>();
				
				foreach(var component in components)
				{
					if (component is T)
					{
						action((T)(IEventSystemHandler)component);
					}
				}
				parent = parent.parent;
			}
		}
		
		public override void OnInitializePotentialDrag(PointerEventData eventData)
		{
			DoForParents<IInitializePotentialDragHandler>((parent) => { parent.OnInitializePotentialDrag(eventData); });
			base.OnInitializePotentialDrag(eventData);
		}
		
		public override void OnDrag(PointerEventData eventData)
		{
			if (parentScrollRect == null) 
			{
				base.OnDrag(eventData);
				return;
			}
			
			Vector2 clamped_delta = parentScrollRect.GetClampedDelta(eventData.delta);
			if (clamped_delta == Vector2.zero) 
			{
				base.OnDrag(eventData);
				return;
			}
			if (clamped_delta.x != 0.0f && clamped_delta.y != 0.0f) 
			{
				DoForParents<IDragHandler>((parent) => { parent.OnDrag(eventData); });
				return;
			}
			
			// For example, delta (3,-5) clamped to (3,0) leaves (0,-5) for this rect, with
			// horizontal scrolling switched off during base.OnDrag so it cannot move sideways,
			// then restored.
			Vector2 delta = eventData.delta - clamped_delta;
			eventData.delta = delta;
			bool was_horizontal = horizontal;
			bool was_vertical = vertical;
			if (clamped_delta.x != 0.0f) horizontal = false;
			if (clamped_delta.y != 0.0f) vertical = false;
			base.OnDrag(eventData);
			horizontal = was_horizontal;
			vertical = was_vertical;
			// Re-anchor the drag start so later frames continue from the current position.
			base.OnBeginDrag(eventData);
			// eventData is shared, so the clamped part must be written back before the ancestors
			// see it, and after return eventData.delta holds the clamped value.
			eventData.delta = clamped_delta;
			DoForParents<IDragHandler>((parent) => { parent.OnDrag(eventData); });
		}
		
		public override void OnBeginDrag(PointerEventData eventData)
		{
			if (parentScrollRect == null) 
			{
				base.OnBeginDrag(eventData);
				return;
			}
			
			Vector2 clamped_delta = parentScrollRect.GetClampedDelta(eventData.delta);
			if (clamped_delta == Vector2.zero) 
			{
				base.OnBeginDrag(eventData);
				return;
			}
			if (clamped_delta.x != 0.0f && clamped_delta.y != 0.0f) 
			{
				DoForParents<IBeginDragHandler>((parent) => { parent.OnBeginDrag(eventData); });
				return;
			}
			
			// Unlike OnDrag, the axis flags stay unchanged here while the remainder is passed to
			// the base.
			Vector2 delta = eventData.delta - clamped_delta;
			eventData.delta = delta;
			base.OnBeginDrag(eventData);
			eventData.delta = clamped_delta;
			DoForParents<IBeginDragHandler>((parent) => { parent.OnBeginDrag(eventData); });
		}
		
		public override void OnEndDrag(PointerEventData eventData)
		{
			if (parentScrollRect == null) 
			{
				base.OnEndDrag(eventData);
				return;
			}
			
			Vector2 clamped_delta = parentScrollRect.GetClampedDelta(eventData.delta);
			if (clamped_delta == Vector2.zero) 
			{
				base.OnEndDrag(eventData);
				return;
			}
			if (clamped_delta.x != 0.0f && clamped_delta.y != 0.0f) 
			{
				DoForParents<IEndDragHandler>((parent) => { parent.OnEndDrag(eventData); });
				return;
			}
			
			Vector2 delta = eventData.delta - clamped_delta;
			eventData.delta = delta;
			base.OnEndDrag(eventData);
			eventData.delta = clamped_delta;
			DoForParents<IEndDragHandler>((parent) => { parent.OnEndDrag(eventData); });
		}
		
		public override void OnScroll(PointerEventData eventData)
		{
			if (parentScrollRect == null) 
			{
				base.OnScroll(eventData);
				return;
			}
			
			Vector2 clamped_delta = parentScrollRect.GetClampedDelta(eventData.scrollDelta);
			if (clamped_delta == Vector2.zero) 
			{
				base.OnScroll(eventData);
				return;
			}
			if (clamped_delta.x != 0.0f && clamped_delta.y != 0.0f) 
			{
				DoForParents<IScrollHandler>((parent) => { parent.OnScroll(eventData); });
				return;
			}
			
			Vector2 delta = eventData.scrollDelta - clamped_delta;
			eventData.scrollDelta = delta;
			base.OnScroll(eventData);
			eventData.scrollDelta = clamped_delta;
			DoForParents<IScrollHandler>((parent) => { parent.OnScroll(eventData); });
		}
		
		/// <summary>
		/// A component is zeroed when it would move the content past an edge: negative y needs
		/// offsetMax.y above 0, positive y needs offsetMin.y below 0, and x follows the same rule.
		/// For example, delta (3,-5) with offsetMax.y at 0 gives (3,0).
		/// </summary>
		public Vector2 GetClampedDelta(Vector2 delta)
		{
			if (delta.y < 0.0f) 
			{
				Vector2 offset_max = content.offsetMax;
				if (offset_max.y <= 0.0f) 
				{
					delta = new Vector2(delta.x, 0.0f);
				}
			}
			if (delta.y > 0.0f) 
			{
				Vector2 offset_min = content.offsetMin;
				if (offset_min.y >= 0.0f) 
				{
					delta = new Vector2(delta.x, 0.0f);
				}
			}
			if (delta.x < 0.0f) 
			{
				Vector2 offset_max = content.offsetMax;
				if (offset_max.x <= 0.0f) 
				{
					delta = new Vector2(0.0f, delta.y);
				}
			}
			if (delta.x > 0.0f) 
			{
				Vector2 offset_min = content.offsetMin;
				if (offset_min.x >= 0.0f) 
				{
					delta = new Vector2(0.0f, delta.y);
				}
			}
			return delta;
		}
	}
}
