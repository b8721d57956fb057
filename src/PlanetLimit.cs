using UnityEngine;

/// <summary>
/// Watches a marker on a spinning planet. It reports when the marker crosses toCompareVector on the
/// front face, how close it is, and its angle each physics step.
/// </summary>
public class PlanetLimit : MonoBehaviour
{
    public delegate void Callback(PlanetLimit limit, CHANGE change, float lastAngle);
    public delegate void NearToLimitCallback(PlanetLimit limit, float distance);
    public delegate void AngleChangeCallback(PlanetLimit limit, float Angle);

    public enum CHANGE
    {
        NONE,
        POSITIVE_TO_NEGATIVE,
        NEGATIVE_TO_POSITIVE
    }

    public Vector3 frontFaceVector = Vector3.up;
    public Vector3 toCompareVector = Vector3.forward;
    public Transform ReferencePoint;

    public event Callback OnChange;
    public event NearToLimitCallback OnNearToLimit;
    public event AngleChangeCallback OnAngleChange;

    protected float lastSign;
    protected float lastAngle;
    public float LimitAngle = 5;
    public Color DebugColor = Color.white;

    // Use this for initialization
    void Awake()
    {
        lastSign = 0;

        if (ReferencePoint == null && transform.parent != null && transform.parent.parent != null)
        {
            // The default reference is the grandparent, so the hierarchy must be at least two
            // levels deep, or ReferencePoint has to be set by hand.
            ReferencePoint = transform.parent.parent;
        }
    }

    protected bool firstTime = true;
    bool IsInPlanetFrontFace(Vector3 Direction)
    {
        //Simple prodcuto cruz entre el opuesto de la diferencia y la normal que genera la cara del planeta
        //si da negativo, esta en esa cara
        float crossRes = Vector3.Cross(Direction, frontFaceVector).x < 0f ? 1f : -1f;

        if (crossRes > 0f)
        {
            return true;
        }

        return false;
    }

    void OnDrawGizmos()
    {
        Color prev = Gizmos.color;
        Gizmos.color = DebugColor;
        Gizmos.DrawWireSphere(transform.position, 0.01f);
        Gizmos.color = prev;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        Vector3 PlanetToReference = ReferencePoint.position - transform.position;
        //ignoramos la x. queremos proyectar el vector sobre el plano yz
        PlanetToReference.x = 0;
        CHANGE wasCross = CHANGE.NONE;

        if (IsInPlanetFrontFace(PlanetToReference))
        {
            Debug.DrawLine(ReferencePoint.transform.position, transform.position, Color.green);
            //Simple producto cruz entre la unidad y el opuesto de la diferencia
            //si da positivo, esta en esa cara
            float crossRes = Vector3.Cross(PlanetToReference, -toCompareVector).x > 0f ? 1f : -1f;

            //primero, nos aseguramos que no es el primer frame.
            if (firstTime)
            {
                firstTime = false;
                lastSign = crossRes;
            }

            //Calculo el cambio comparando el estado anterior
            if (crossRes < 0f && lastSign > 0f)
            {
                wasCross = CHANGE.POSITIVE_TO_NEGATIVE;
            }
            else if (crossRes > 0f && lastSign < 0f)
            {
                wasCross = CHANGE.NEGATIVE_TO_POSITIVE;
            }

            // lastSign is updated only while on the front face. A crossing seen through the back
            // face is therefore not counted.
            lastSign = crossRes;
        }
        else
        {
            Debug.DrawLine(ReferencePoint.transform.position, transform.position, Color.red);
        }

        //Angulo entre la proyección hacia el referencia y el vector de proyección en el plano.
        float angle = Vector3.Angle(PlanetToReference, toCompareVector);

        //evento de distancia
        if (angle < LimitAngle && angle < lastAngle && OnNearToLimit != null)
        {
            if (wasCross != CHANGE.NONE)
            {
                OnNearToLimit(this, 0f);
            }
            else
            {
                float distance = 1f - (angle / LimitAngle);
                distance = Mathf.Clamp01(distance);
                OnNearToLimit(this, distance);
            }
        }

        //evento de angulo
        if (OnAngleChange != null)
        {
            OnAngleChange(this, angle);
        }

        //evento de cruzamiento
        lastAngle = angle;

        if (wasCross != CHANGE.NONE && OnChange != null)
        {
            OnChange(this, wasCross, lastAngle);
        }
    }
}
