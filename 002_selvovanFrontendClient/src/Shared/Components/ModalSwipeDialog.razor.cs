/*
 * Drives a bottom sheet that can sit closed, half open or fully open by holding its top offset,
 * height and swiper rotation as CSS strings. OpenHalf, OpenFull and Close jump between these
 * docked states. Touch and left-button mouse handlers share one drag flow: ModalStart records
 * where and when a drag began, ModalMoving makes the sheet follow the pointer in pixels, and
 * ModalStop either snaps to a docked state on a fast swipe or leaves the sheet where it was
 * dropped. Taps on the swiper are handled separately and are dropped once the touch has moved. The
 * viewport height comes from the JavaScript function getViewportHeight.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace selvovan.Frontend.Client.Shared.Components;

public partial class ModalSwipeDialog
{
    [Parameter]
    public string CloseButtonText { get; set; }
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Inject]
    public IJSRuntime Js { get; set; }

    /// <summary>
    /// The sheet starts closed, with its top at 100% and zero height. IsOpen reads only the height,
    /// so any value other than 0% counts as open.
    /// </summary>
    private string modalDialogTop = "100%";
    private string modalHeight = "0%";
    private string swipperRotation = "0deg";

    /// <summary>
    /// Each docked state pairs a top with a height: fully open is 4% with 96%, half open is 25%
    /// with 75%, and closed is 100% with 0%, so top plus height is always 100%.
    /// </summary>
    private const string heightOpenPercent = "96%";
    private const string heightInitialOpenPercent = "75%";
    private const string heightClosedPercent = "0%";
    private const string openPercent = "4%";
    private const string initialOpenPercent = "25%";
    private const string closedPercent = "100%";
    private const string swipperRotationDown = "0deg";
    private const string swipperRotationUp = "180deg";

    private string StateCssClass => IsOpen ? "open" : "";
    private bool IsOpen => modalHeight != heightClosedPercent;
    /// <summary>
    /// This is an exact string comparison, so a pixel height left by a drag never counts as fully
    /// open.
    /// </summary>
    private bool IsFullOpen => heightOpenPercent == modalHeight;

    private const string movingTransition = "0s";
    private const string dockingTransition = "0.3s";
    private const string openingAndClosingTransition = "0.5s";

    /// <summary>
    /// Returns 100% only during a mouse drag (modalMoving without touchMoving) and 0% otherwise,
    /// reusing the closed top constant as a height value.
    /// </summary>
    private string ModalMovingOverlayHeight => (modalMoving && !touchMoving) ? closedPercent : heightClosedPercent;
    /// <summary>
    /// Uses no transition while dragging so the sheet tracks the pointer, 0.5s for the programmatic
    /// open and close calls, and 0.3s after a drag is released.
    /// </summary>
    private string ModalTransition => modalMoving ? movingTransition : modalOpeningOrClosing ? openingAndClosingTransition : dockingTransition;
    private bool touchMoving = false;
    private bool modalMoving = false;
    private bool modalOpeningOrClosing = false;

    /// <summary>
    /// Calls StateHasChanged for the half-open state before the JavaScript call that scrolls
    /// scroll-wrapper to its top.
    /// </summary>
    public async Task InitialOpen()
    {
        OpenHalf();
        StateHasChanged();
        await Js.InvokeVoidAsync("scrollElementToTop", "scroll-wrapper");
    }
    public void OpenHalf()
    {
        // Each public state change clears modalMoving and sets modalOpeningOrClosing, so
        // ModalTransition picks the 0.5s animation.
        modalMoving = false;
        modalOpeningOrClosing = true;
        SetModalState(initialOpenPercent, heightInitialOpenPercent, swipperRotationUp);
    }
    public void OpenFull()
    {
        modalMoving = false;
        modalOpeningOrClosing = true;
        SetModalState(openPercent, heightOpenPercent, swipperRotationDown);
    }
    public void Close()
    {
        modalMoving = false;
        modalOpeningOrClosing = true;
        SetModalState(closedPercent, heightClosedPercent, swipperRotationDown);
    }
    /// <summary>
    /// Splits the viewport into thirds by vertical position. With a pageHeight of 900, a clientY
    /// below 300 is UpperPart, above 600 is LowerPart, and 300 to 600 inclusive is MiddlePart.
    /// </summary>
    private static Point GetPoint(double pageHeight, double clientY)
    {
        if (clientY < pageHeight / 3)
            return Point.UpperPart;
        if (clientY > pageHeight / 3 * 2)
            return Point.LowerPart;
        return Point.MiddlePart;
    }

    /// <summary>
    /// Holds the start of a tap on the swiper. OnTouchMove sets ClickedOutOfBounds, so a tap that
    /// turned into a drag is ignored on release.
    /// </summary>
    private (long Identifier, double ClientY, bool ClickedOutOfBounds) swipeClick = new();
    private void OnSwiperClick(TouchEventArgs e)
    {
        swipeClick.Identifier = e.ChangedTouches[0].Identifier;
        swipeClick.ClickedOutOfBounds = false;
        swipeClick.ClientY = e.ChangedTouches[0].ClientY;
    } async Task OnSwiperEnd(TouchEventArgs e)
    {
        // Acts only for the touch that started the tap and only when no movement happened. The
        // region is taken from the start position, not the release position.
        if (e.ChangedTouches[0].Identifier != swipeClick.Identifier || swipeClick.ClickedOutOfBounds)
            return;
       
        var pageHeight = await Js.InvokeAsync<double>("getViewportHeight");
        var currentDistance = GetPoint(pageHeight, swipeClick.ClientY);
        //after click
        switch (currentDistance)
        {
            //After Click open half
            case Point.LowerPart:
            OpenHalf();
            break;
            //After Click open full
            case Point.MiddlePart:
            case Point.UpperPart:
            OpenFull();
            break;
        }
    }

    /// <summary>
    /// Snapshot of where and when a drag began, read by ModalStop to work out swipe speed and
    /// direction; mouse drags store identifier 0.
    /// </summary>
    private (long Identifier, double ClientY, DateTime Started, bool FullOpenState) movementStart = new();
    private void OnTouchStart(TouchEventArgs e)
    {
        // Multi-touch is ignored at both start and end, so a touch drag begins and ends only with
        // a single changed touch.
        if (e.ChangedTouches.Length != 1)
            return;
        touchMoving = true;
        ModalStart(e.ChangedTouches[0].ClientY, e.ChangedTouches[0].Identifier);
    } async Task OnTouchEnd(TouchEventArgs e)
    {
        if (e.ChangedTouches.Length != 1)
            return;
        touchMoving = false;
        await ModalStop(e.ChangedTouches[0].ClientY, e.ChangedTouches[0].Identifier);
    } async Task OnTouchMove(TouchEventArgs e)
    {
        if (!touchMoving)
            return;
        // Any movement during a touch cancels the pending swiper tap.
        swipeClick.ClickedOutOfBounds = true;
        await ModalMoving(e.ChangedTouches[0].ClientY);
    }

    private void OnMouseDown(MouseEventArgs e)
    {
        // Only the primary button (0) starts or ends a mouse drag, and mouse moves are followed
        // only while modalMoving is set.
        if (e.Button != 0)
            return;
        ModalStart(e.ClientY);
    } async Task OnMouseMove(MouseEventArgs e)
    {
        if (!modalMoving)
            return;
        await ModalMoving(e.ClientY);
    } async Task OnMouseUp(MouseEventArgs e)
    {
        if (e.Button != 0)
            return;
        await ModalStop(e.ClientY);
    }

    private void ModalStart(double clientY, long touchId = 0)
    {
        // Setting modalMoving drops the transition to 0s. FullOpenState records whether the drag
        // began from the fully open state.
        modalOpeningOrClosing = false;
        modalMoving = true;
        movementStart.Identifier = touchId;
        movementStart.ClientY = clientY;
        movementStart.Started = DateTime.Now;
        movementStart.FullOpenState = IsFullOpen;
    }
    async Task ModalMoving(double clientY)
    {
        // The top sits 30 px above the pointer and the height fills the rest of the viewport: a
        // clientY of 330 in a 900 px viewport gives a top of 300px and a height of 600px. Above 30
        // px the top is clamped to 0, and the height is set to the 100% constant without a
        // JavaScript call.
        var newTop = clientY - 30;
        if (newTop < 0)
        {
            newTop = 0;
            modalHeight = closedPercent;
        }
        else
        {
            var viewportHeight = await Js.InvokeAsync<double>("getViewportHeight");
            modalHeight = $"{viewportHeight - newTop}px";
        }

        modalDialogTop = $"{newTop}px";
    } async Task ModalStop(double clientY, long touchId = 0)
    {
        modalOpeningOrClosing = false;
        modalMoving = false;
        // Only the pointer that started the drag can finish it; the mouse uses identifier 0 at
        // both ends.
        if (movementStart.Identifier == touchId)
        {
            var distance = clientY - movementStart.ClientY;
            var time = (DateTime.Now - movementStart.Started).TotalMilliseconds;
            // Speed is in pixels per millisecond: 200 px in 250 ms gives 0.8, which counts as a
            // swipe, while slower releases skip to the rotation update.
            double speed = Math.Abs(distance / time);
            var pageHeight = await Js.InvokeAsync<double>("getViewportHeight");
            var currentDistance = GetPoint(pageHeight, clientY);
            //Swipe (speed > 0.5)
            if (speed > 0.5)
            {
                // A distance of zero counts as Up. Each branch below snaps to a docked state and
                // returns.
                var movement = distance > 0 ? Movement.Down : Movement.Up;
                var startDistance = GetPoint(pageHeight, movementStart.ClientY);
                //Down from Upper-Half to such position up the half - Close
                if (movement == Movement.Down && startDistance == Point.UpperPart && currentDistance == Point.LowerPart)
                {
                    SetModalState(closedPercent, heightClosedPercent, swipperRotationDown);
                    return;
                }
                //Down from upper -> mid position           
                if (movement == Movement.Down && startDistance == Point.UpperPart)
                {
                    SetModalState(initialOpenPercent, heightInitialOpenPercent, swipperRotationUp);
                    return;
                }
                //Down from mid or lower position - Close
                if (movement == Movement.Down &&
                    (startDistance == Point.MiddlePart || startDistance == Point.LowerPart))
                {
                    SetModalState(closedPercent, heightClosedPercent, swipperRotationDown);
                    return;
                }
                //From upper, mid position up to Top position
                if (movement == Movement.Up &&
                   (startDistance == Point.UpperPart || startDistance == Point.MiddlePart))
                {
                    SetModalState(openPercent, heightOpenPercent, swipperRotationDown);
                    return;
                }
                //From lower position to up position
                if (movement == Movement.Up &&
                    startDistance == Point.LowerPart && currentDistance == Point.UpperPart)
                {
                    SetModalState(openPercent, heightOpenPercent, swipperRotationDown);
                    return;
                }
                //From lower position to mid position
                if (movement == Movement.Up &&
                    startDistance == Point.LowerPart)
                {
                    SetModalState(initialOpenPercent, heightInitialOpenPercent, swipperRotationUp);
                    return;
                }   //From down to lower position
                if (movement == Movement.Down &&
                    startDistance == Point.LowerPart)
                {
                    SetModalState(closedPercent, heightClosedPercent, swipperRotationDown);
                    return;
                }
            }
        
            // On a slow release, top and height keep the pixel values from the last ModalMoving
            // call, and only the rotation follows the release region: down in the upper third, up
            // elsewhere.
            switch (currentDistance)
            {
                case Point.UpperPart:
                    swipperRotation = swipperRotationDown;
                    break;
                case Point.MiddlePart:
                case Point.LowerPart:
                    swipperRotation = swipperRotationUp;
                    break;
            }
        }
    }

    private enum Point
    {
        UpperPart = 0,
        MiddlePart = 1,
        LowerPart = 2
    }
    private enum Movement
    {
        Up = 0,
        Down = 1
    }

    /// <summary>
    /// The parameters share names with the fields, so the assignments go through this.
    /// </summary>
    private void SetModalState(string modalTop, string modalHeight, string swipperRotation)
    {
        this.modalDialogTop = modalTop;
        this.modalHeight = modalHeight;
        this.swipperRotation = swipperRotation;
    }
}
