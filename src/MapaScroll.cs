using UnityEngine;
using ElmeNex.BubbleShooter;

/// <summary>
/// Vertical map scroll driven by two states: TOUCH follows the finger, ALONE coasts on leftover
/// inertia. Update eases Node toward targetPos, clamped to the computed scroll range.
/// </summary>
public class MapaScroll : StateMachine
{
    public enum STATE
    {
        TOUCH,
        ALONE
    };

    /// <summary>
    /// Contenido a desplazar
    /// </summary>
    public Transform Node;

    public Transform UpDummy;
    public Transform DownDummy;
    protected float MaxScrollY;
    protected float MinScrollY;
    protected bool drag;
    protected Camera cam;

    public float Accel = 10;
    public float InertiaFactor = 2;
    public float Friction = 0.99f;
    public float MaxInertia = 1;
    public float Inertia;

    public AnimationCurve InertiaCurve;
    protected float detph;

    protected State TouchState, AloneState;
    protected Vector2 lastpos = Vector2.zero;
    protected Vector2 cpos = Vector2.zero;
    protected Vector3 targetPos = Vector3.zero;

    private void OnBeginTouch(State oldState, State newState)
    {
        Inertia = 0;
        lastpos = Input.mousePosition;
        // renamemos la posición inicial
    }

    private void OnUpdateTouch(State oldState, State newState)
    {
        // necesitamos la posición del primer y el último toque
        cpos = Input.mousePosition;
        // Both screen points are converted at the camera's default depth, so diff is a world-space
        // Y delta and not a pixel count.
        float lastY = cam.ScreenToWorldPoint(lastpos).y;
        float currentY = cam.ScreenToWorldPoint(cpos).y;
        // calculamos la diferencia
        float diff = currentY - lastY;
        // calculamos la Inertia
        if (diff!=0)
        {
            // Frames with no movement keep the previous Inertia, so a finger held still before
            // release still coasts at the last speed.
            Inertia = diff / InertiaFactor;
        }
        // Finalmente la desplazamos y la ponemos en un sitio adecuado
        targetPos += Vector3.up * diff;
        // Release is checked after targetPos moves, so the final drag delta is still applied
        // before coasting starts.
        if (Input.GetMouseButtonUp(0))
        {
            SetState(AloneState);
        }
        lastpos = cpos;
    }

    private void OnBeginAlone(State oldState, State newState)
    {
        Debug.Log("Inertia:" + Inertia);
    }

    private void OnUpdateAlone(State oldState, State newState)
    {
        // Inertia is clamped to ±MaxInertia and then reshaped by InertiaCurve. For example, with
        // MaxInertia 1 and Inertia 0.5, the step is Evaluate(0.5) * 1.
        float diff = Mathf.Clamp(Inertia, -MaxInertia, MaxInertia);
        float sign = Mathf.Sign(diff);
        diff = InertiaCurve.Evaluate(Mathf.Abs(diff/MaxInertia))*MaxInertia* sign;
        //desligamos el movimiento
        targetPos += Vector3.up * (diff);
        //si el usuario toca o no, no deseamos perder mucho tiempo en realizar el cambio

        if (Input.GetMouseButtonDown(0))
        {
            SetState(TouchState);
        }

    }

    private void Awake()
    {
        cam = Camera.main;
        // vamos a calcular primero el estado de la posición final
        // para ello, nos movemos a la posición inicial
        ResetPosition();
        CalculateMinAndMaxPositions();
        TouchState = AddState(STATE.TOUCH, OnBeginTouch, OnUpdateTouch);
        AloneState = AddState(STATE.ALONE, OnBeginAlone, OnUpdateAlone);
        // Starting in ALONE with Inertia 0 leaves the map at rest until the first press.
        SetState(AloneState);
    }

    private void CalculateMinAndMaxPositions()
    {

        //Comprobamos la posición inicial
        MaxScrollY = DownDummy.transform.localPosition.y;
        // la diferencia de posición en y es igual a calcular la diferencia de viewport en Y sin embargo se debe calcular dicha diferencia 
        // basado en la posición z de el DownDummy;
        detph = cam.transform.InverseTransformPoint(DownDummy.transform.position).z;
        // These are the bottom and top of the viewport, taken at the DownDummy's depth. Their
        // world Y difference is the visible height at that distance.
        Vector3 viewBottom = new Vector3(0.5f, 0, detph);
        Vector3 viewTop = new Vector3(0.5f, 1, detph);
        //Podemos calcular la diferencia en espacio de pantalla de dichos 2 puntos.
        viewBottom = cam.ViewportToWorldPoint(viewBottom);
        viewTop = cam.ViewportToWorldPoint(viewTop);
        float Ydiff = viewTop.y - viewBottom.y;
        //calculamos el scroll wn y
        MinScrollY = (MaxScrollY + (DownDummy.transform.localPosition.y - UpDummy.transform.localPosition.y + Ydiff));
    }

    public void ResetPosition()
    {
        //Nos movemos a la posición inicial
        Vector3 pos = DownDummy.transform.position;
        // The result is assigned only to a local, so Node's position is never changed here.
        pos.x = 0.5f;
        pos.y = 0;
        pos = cam.ViewportToWorldPoint(pos);
    }

    private void Update()
    {
        base.Update();

        // Clamping targetPos, not Node, means dragging or inertia past an end piles up nothing,
        // and the map does not spring back.
        targetPos.y = Mathf.Clamp(targetPos.y, MinScrollY, MaxScrollY);
        // Lerp by Accel * deltaTime closes a fraction of the gap each frame. At 60 fps with Accel
        // 10 that is about 17%.
        Vector3 newPos = Vector3.Lerp(Node.localPosition, targetPos, Accel * Time.deltaTime);
        Node.transform.localPosition = newPos;
        

    }

    private void FixedUpdate()
    {
        // Friction is applied per physics step, so the decay rate depends on the fixed timestep
        // and not on frame rate.
        if (currentState == AloneState)
        {
            //si estamos en el estado de inercia, entonces reducimos progresivamente la fdiferencia
            Inertia *= Friction;
        }
    }
}
