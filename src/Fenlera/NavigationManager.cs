/*
 * Keeps a list of view controllers as the navigation history, with the last entry being the one on
 * top. Awake seeds the list with the root, Start deactivates every other controller found active
 * in the scene, and Update routes the Escape key. Push and Pop set isRunningAction and clear it
 * only from the OnShown or OnHidden handler they attach, so a second call made before that
 * transition finishes is ignored. A modal entry is stacked over the screen beneath it without
 * hiding that screen. All showing and hiding goes through two virtual hooks that subclasses can
 * override.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Fenlera
{
	public class NavigationManager : Singleton<NavigationManager>
	{
		[Tooltip("The view controller to set as the root view of the game")]
		[SerializeField]
		protected ViewController rootViewController;
		/// <summary>
		/// The last element is the current screen; after Awake, index 0 holds the root.
		/// </summary>
		protected List<ViewController> viewControllerStack = new List<ViewController>();
		
		protected NavigationManager() {

		}
		/*
			Just let us know when are modals going to show-hide. Not all the modal windows are 
			going to call Popover because they can be opened from the game and not like a 
			navigation-page-change
		*/
		public event Action<ViewController> OnModalWillShow;
		public event Action<ViewController> OnModalShown;
		public event Action<ViewController> OnModalWillHide;
		public event Action<ViewController> OnModalHidden;

		/// <summary>
		/// Only Push and Pop check this flag; PopToRoot, PopToViewController and
		/// SetViewControllerAsRoot run whether or not it is set.
		/// </summary>
		private bool isRunningAction;

		#region Unity

		/// <summary>
		/// Awake puts the root at index 0 before Start runs, so Pop and Update always find at least
		/// one entry.
		/// </summary>
		protected void Awake() 
		{
			// Make sure the root view is active
			if(!rootViewController.gameObject.activeSelf)
			{
				rootViewController.gameObject.SetActive(true);
			}

			// Marks the root as kept in history, so GetPreviousViews never drops it when a screen
			// above it is popped.
			rootViewController.shouldKeepInHistory = true;
			InvokePushOnViewController(rootViewController);
			viewControllerStack.Add(rootViewController);
		}

		protected IEnumerator Start()
		{

			// Waits for the end of the first frame before deactivating; FindObjectsOfType with no
			// flag returns only active objects, so controllers that are already inactive are left
			// alone.
			yield return new WaitForEndOfFrame();

			// Hide all viewcontrollers that have been manually set as active in the scene
			ViewController[] viewControllers = UnityEngine.Object.FindObjectsOfType(typeof(ViewController)) as ViewController[];
			foreach(ViewController vc in viewControllers)
			{
				if(!vc.Equals(rootViewController))
					vc.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Escape goes to an open alert first; only when no alert is showing does the top
		/// controller get OnBackButtonPressed, and that controller decides what back means.
		/// </summary>
		protected void Update()
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(Singleton<AlertViewManagerNew>.Instance.IsShowingAlert)
				{
					Singleton<AlertViewManagerNew>.Instance.DismissCurrentAlert();
				} 
				else if(viewControllerStack.Count > 0)
				{
					viewControllerStack.Last().OnBackButtonPressed();
				}
			}	
		}

		#endregion

		/// <summary>
		/// Example: with [Root, Menu], pushing non-modal Settings pops Menu and gives [Root, Menu,
		/// Settings]; pushing modal Confirm next leaves Settings visible, raises OnModalWillShow
		/// and gives [Root, Menu, Settings, Confirm].
		/// </summary>
		public void Push(ViewController pushedViewController)
		{		
			/* A special situation can cause the undesired behaviour of this function. 
 			* Player presses a button (or key), the Scene will change, but while the scene renders the button will continue calling this function for some reason.
 			* In this situation the render can take more than a couple of seconds, that's why we need to set a flag that the button is
 			* disabled, to avoid this unwanted function calls. */
			if(!isRunningAction)
			{
				isRunningAction = true;
		
				ViewController activeView = viewControllerStack.Last();

				// To avoid the hiding-possible-saving
				if(activeView.isModal)
				{
					TriggerOnModalWillHide(activeView); 
					// OnModalHidden is deferred until the modal's own OnHidden event fires.
					activeView.OnHidden += delegate 
					{
						TriggerOnModalHidden(activeView);
					};
				}

				if(!pushedViewController.isModal) 
				{
					// Edge case where the previous VC is a Modal, hide both (modal and queue)
					if(activeView.isModal && viewControllerStack.Count > 1)
					{
						// Example: with [Root, Settings, Confirm(modal)], pushing non-modal Shop
						// pops both Settings (index Count-2) and Confirm. Only one entry below the
						// modal is hidden this way.
						InvokePopOnViewController(viewControllerStack[viewControllerStack.Count - 2]);
					}

					// Only hide the activeView if the new one is not a Modal. ej: Transparent Button in Submit Letter View.
					InvokePopOnViewController(activeView);
				}
				else 
				{
					TriggerOnModalWillShow(pushedViewController);
				}
				
				// The lock is released only once the new view reports it has shown.
				pushedViewController.OnShown += delegate 
				{ 
					isRunningAction = false;
					// To avoid the situation where the shows, then pushes another one
					if(pushedViewController.isModal) TriggerOnModalShown(pushedViewController);
				};
				
				InvokePushOnViewController(pushedViewController);
				// The controller is appended after its Push call, so the list's last entry is
				// still the previous screen while that call runs.
				viewControllerStack.Add(pushedViewController);
			}
			else Debug.Log(">>>>>>>>>>>>>>> PUSH FAILED ");
		}
		
		/// <summary>
		/// Example: with [Root, A(not kept), B], popping non-modal B skips A, stops at Root,
		/// removes A and leaves [Root], then shows Root. When B is modal, the screens below are not
		/// pushed again because they were never hidden; only the modal events fire.
		/// </summary>
		public void Pop()
		{
			if(viewControllerStack.Count > 1)
			{
				// Make the action locked. 
				if(!isRunningAction)
				{
					isRunningAction = true;
				
					ViewController activeView = viewControllerStack.Last();
					// The entry is removed before GetPreviousViews runs, so the walk starts at the
					// screen beneath it.
					viewControllerStack.Remove(activeView);
					List<ViewController> previousViews = GetPreviousViews(activeView.isModal);
					activeView.OnHidden += delegate 
					{ 
						isRunningAction = false;
						if(activeView.isModal) TriggerOnModalHidden(activeView);
					};

					InvokePopOnViewController(activeView);
					if(!activeView.isModal) 
					{
						foreach(ViewController vc in previousViews)
						{
							// Pushes nearest first, ending with the kept non-modal base.
							InvokePushOnViewController(vc);
						}
					}
					else TriggerOnModalWillHide(activeView);

					// The last entry collected is the kept non-modal one the walk stopped on, so
					// this branch runs only when every kept entry found was modal.
					ViewController previousView = previousViews.Last();
					if(previousView.isModal) 
					{
						TriggerOnModalWillShow(previousView);
						previousView.OnShown += delegate 
						{ 
							TriggerOnModalShown(previousView);
						};
					}
				}
			}
			else
			{
				Debug.LogWarning("Tried to pop when stack only has one item. Doing nothing.");
			}
		}
		
		/// <summary>
		/// The top entry is popped with true and every remaining entry, including the root at index
		/// 0, with false. The list is then rebuilt as just the root, which is pushed again.
		/// </summary>
		public void PopToRoot()
		{
			if(viewControllerStack.Count > 1)
			{
				ViewController activeViewController = viewControllerStack.Last();
				viewControllerStack.Remove(activeViewController);
				
				InvokePopOnViewController(activeViewController);
				if(activeViewController.isModal) TriggerOnModalWillHide(activeViewController);
				
				for(int i = 0; i < viewControllerStack.Count; i++)
				{
					viewControllerStack[i].Pop(false);
				}
				
				viewControllerStack.Clear();
				viewControllerStack.Add(rootViewController);
				InvokePushOnViewController(rootViewController);
			}
			else
			{
				Debug.LogWarning("Tried to pop to root when stack only has one item. Doing nothing.");
			}

		}
		
		/// <summary>
		/// Non-modal entries above the target are removed from the list, while modal ones are
		/// skipped and stay. Only the topmost non-modal entry is popped and the target is pushed.
		/// </summary>
		public void PopToViewController(ViewController targetViewController)
		{
			
			if(viewControllerStack.Contains(targetViewController))
			{
				ViewController currentViewController = viewControllerStack.Last();
				
				// This condition is here because it will cause a nullpointerexception because of the behaviour, but idk what will happen with the UIComponent/Eventsystem
				if(currentViewController == targetViewController)
				{
					Debug.LogWarning("Target view is already active. Doing nothing.");
					return;
				}
				
				ViewController lastNonModalPopped = null;
				List<ViewController> viewControllersToRemove = new List<ViewController>();
				int v = viewControllerStack.Count - 1;
				// Pop stack contents until we reach the target view
				while(currentViewController != targetViewController)
				{
					if(!currentViewController.isModal)
					{
						viewControllersToRemove.Add(currentViewController);
						if(lastNonModalPopped == null) lastNonModalPopped = currentViewController;
					}
					currentViewController = viewControllerStack[--v];
				}
				foreach(ViewController vc in viewControllersToRemove)
					viewControllerStack.Remove(vc);
				if(lastNonModalPopped != null) InvokePopOnViewController(lastNonModalPopped);
				InvokePushOnViewController(targetViewController);
			}
			else
			{
				Debug.LogWarning("Target view not part of the view stack. Doing nothing.");
			}
		}
		
		/// <summary>
		/// Scans from the bottom and removes every entry below the first match. Example: [Root, A,
		/// C] with A gives [A, C]. If there is no match, Push appends the new view first, so [Root,
		/// A] with B gives [B].
		/// </summary>
		public void SetViewControllerAsRoot(ViewController viewController) 
		{
			rootViewController = viewController;
			
			bool foundVCInCurrentStack = false;
			
			// Search to see if the  viewController exists in the current navigation stack
			if(viewControllerStack.Count > 0)
			{
				List<ViewController> gameObjectsToDestroy = new List<ViewController>();
				
				foreach(ViewController c in viewControllerStack)
				{
					if(viewController != c)
					{
						gameObjectsToDestroy.Add(c);
					}
					else
					{
						foundVCInCurrentStack = true;
						break;
					}
				}
				
				// If the VC doesn't exists in current stack, create a new screen in the stack and invoke it
				// Important: Push the VC so that the VC is set to active state in the scene
				if(!foundVCInCurrentStack)
				{
					Push(viewController);
					if(viewControllerStack.Last() != viewController)
					{
						InvokePushOnViewController(viewController);
						viewControllerStack.Add(viewController);
					}
				}
				
				foreach(ViewController c in gameObjectsToDestroy)
				{
					viewControllerStack.Remove(c);
				}
			}
			else
			{
				InvokePushOnViewController(rootViewController);
				viewControllerStack.Add(rootViewController);
			}
		}
		
		public void ClearStackExceptRootAndCurrent()
		{
			// Keeps index 0 and the last entry, so a count of 5 removes the three entries at 1 to
			// 3. Needs at least two entries, because a negative count makes RemoveRange throw.
			viewControllerStack.RemoveRange(1, viewControllerStack.Count - 2);
		}
		
		/// <summary>
		/// Every push in this class passes true; a subclass can override this hook to change how
		/// views are shown.
		/// </summary>
		protected virtual void InvokePushOnViewController(ViewController pushedViewController)
		{
			pushedViewController.Push(true);
		}
		
		protected virtual void InvokePopOnViewController(ViewController viewControllerToPop)
		{
			viewControllerToPop.Pop(true);
		}

		public bool HasViewControllerInStack(ViewController viewController)
		{
			return viewControllerStack.Contains(viewController);
		}
		
		public bool IsActiveView(ViewController viewController)
		{
			// A null argument returns false instead of matching a null entry.
			return viewController != null && viewController == viewControllerStack.Last();
		}

		public virtual ViewController CurrentView
		{
			get
			{
				// When the list is empty, falls back to the root field.
				if(viewControllerStack.Count > 0)
					return viewControllerStack.Last();
				return rootViewController;
			}
		}
		
		/// <summary>
		/// Collects kept entries nearest-first, down to and including the first kept non-modal one.
		/// Entries not kept in history that are passed over are removed from the list, but only
		/// when the popped view was not modal.
		/// </summary>
		private List<ViewController> GetPreviousViews(bool currentIsModal)
		{
			List<ViewController> previousViews = new List<ViewController>();
			List<ViewController> viewsToRemove = new List<ViewController>();
			for (int i = viewControllerStack.Count - 1; i >= 0; i--)
			{
				ViewController view = viewControllerStack.ElementAt(i);
				if(view.shouldKeepInHistory)
				{
					previousViews.Add(view);
					if(!view.isModal) break;
				}
				else if(!currentIsModal)
				{
					viewsToRemove.Add(view);
				}
			}
			
			//those views are not supposed to be kept in history, let's get rid of them!
			foreach (ViewController viewToRemove in viewsToRemove)
			{
				viewControllerStack.Remove(viewToRemove);
			}
				
			return previousViews;
		}

		/// <summary>
		/// The null check skips raising the event when nothing is subscribed; the other three
		/// Trigger methods do the same.
		/// </summary>
		private void TriggerOnModalWillShow(ViewController viewController)
		{
			if(OnModalWillShow != null)
			{
				OnModalWillShow(viewController);
			}
		}

		private void TriggerOnModalWillHide(ViewController viewController)
		{
			if(OnModalWillHide != null)
			{
				OnModalWillHide(viewController);
			}
		}

		private void TriggerOnModalShown(ViewController viewController)
		{
			if(OnModalShown != null)
			{
				OnModalShown(viewController);
			}
		}

		private void TriggerOnModalHidden(ViewController viewController)
		{
			if(OnModalHidden != null)
			{
				OnModalHidden(viewController);
			}
		}
	}
}
