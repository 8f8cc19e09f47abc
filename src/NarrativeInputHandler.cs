/*
 * Turns the UI input actions into NarrativeManager.Progress and GoBack calls. Clicks and the
 * scroll wheel pick a direction from the pointer position or the scroll sign, while the Progress
 * and GoBack actions map directly. All input is ignored while the current element is a
 * ChoiceElement. The action set is created and subscribed in OnEnable, then unsubscribed and
 * disposed in OnDisable.
 */
using UnityEngine;
using Zenject;

public class NarrativeInputHandler : MonoBehaviour
{
    [Inject]
    private NarrativeManager narrativeManager;
    private PlayerInputActions playerInputActions;

    private void OnEnable()
    {
        // A new action set is built on each enable, so each enable and disable pair works on its
        // own instance.
        playerInputActions = new PlayerInputActions();
        playerInputActions.UI.Enable();

        playerInputActions.UI.Click.performed += OnClickPerformed;
        playerInputActions.UI.ScrollWheel.performed += OnScrollWheelPerformed;

        // Each lambda is a new delegate. The handlers stay attached to this action set until it is
        // disposed.
        playerInputActions.UI.Progress.performed += ctx =>
        {
            if (CanProcessInput())
            {
                narrativeManager.Progress();
            }
        };

        playerInputActions.UI.GoBack.performed += ctx =>
        {
            if (CanProcessInput())
            {
                narrativeManager.GoBack();
            }
        };
    }

    /// <summary>
    /// Input actions are created anew in each OnEnable and disposed here.
    /// </summary>
    private void OnDisable()
    {
        playerInputActions.UI.Click.performed -= OnClickPerformed;
        playerInputActions.UI.ScrollWheel.performed -= OnScrollWheelPerformed;

        playerInputActions.UI.Progress.performed -= ctx =>
        {
            if (CanProcessInput())
            {
                narrativeManager.Progress();
            }
        };

        playerInputActions.UI.GoBack.performed -= ctx =>
        {
            if (CanProcessInput())
            {
                narrativeManager.GoBack();
            }
        };

        // The map is disabled before the set is disposed, so no callbacks fire during teardown.
        playerInputActions.UI.Disable();
        playerInputActions.Dispose();
    }

    private void OnDestroy()
    {
        playerInputActions.UI.Click.performed -= OnClickPerformed;
        playerInputActions.UI.ScrollWheel.performed -= OnScrollWheelPerformed;

        playerInputActions.UI.Progress.performed -= ctx =>
        {
            if (CanProcessInput())
            {
                narrativeManager.Progress();
            }
        };

        playerInputActions.UI.GoBack.performed -= ctx =>
        {
            if (CanProcessInput())
            {
                narrativeManager.GoBack();
            }
        };

        playerInputActions.UI.Disable();
    }

    private void OnClickPerformed(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (CanProcessInput() && !(narrativeManager.CurrentElement is ChoiceElement))
        {
            Vector2 mousePosition = playerInputActions.UI.Point.ReadValue<Vector2>();
            // The left third of the screen steps back and the rest steps forward. Integer division
            // is used, so for a 1920-pixel screen the split falls at 640.
            if (mousePosition.x < Screen.width / 3)
            {
                narrativeManager.GoBack();
            }
            else
            {
                narrativeManager.Progress();
            }
        }
    }

    private void OnScrollWheelPerformed(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        if (CanProcessInput() && !(narrativeManager.CurrentElement is ChoiceElement))
        {
            float scrollDelta = context.ReadValue<Vector2>().y;
            // Scrolling up (positive y) steps back and scrolling down steps forward. A y of
            // exactly 0 does nothing.
            if (scrollDelta > 0) 
            {
                narrativeManager.GoBack();
            }
            else if (scrollDelta < 0)
            {
                narrativeManager.Progress();
            }
        }
    }

    private bool CanProcessInput()
    {
        // A null CurrentElement, such as after the narrative has ended, is not a ChoiceElement, so
        // input is still let through.
        return !(narrativeManager.CurrentElement is ChoiceElement);
    }
}
