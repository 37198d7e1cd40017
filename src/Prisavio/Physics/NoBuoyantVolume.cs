/*
 * Each physics step while active, treats the water as the plane y = 0 and estimates how much of a
 * sphere is below it. It turns that volume into a buoyancy force that is not applied here but
 * handed to mOnBuoyancyUpdated together with mRigidbody and the fraction submerged.
 * UpdateOceanHitData must run before UpdateForces, because it sets mIsUnderwater, mVolumeSubmerged
 * and the two z-offset depths the force reads.
 */
using UnityEngine;

public class NoBuoyantVolume : MonoBehaviour
{
    public delegate void OnBuoyancyUpdated(Vector3 inPos, Vector3 inBuoyancyForce, Rigidbody inRigidBody, float inPercentSubmerged);
    private const float kWATER_DENSITY = 1030.0f;
    public float mRadius = 0.5f;
    public bool mIsHorizontalForceActive = true;
    public bool mIsDebug;
    private bool mIsActive = true;

    public OnBuoyancyUpdated mOnBuoyancyUpdated;
    public Rigidbody mRigidbody;

    private bool mIsUnderwater;
    private float mDepthLeft;
    private float mDepthRight;
    private float mDiameter;
    private float mVolumeSubmerged;
    private float mVolumeCompletelySubmerged;
    private Vector3 mBuoyancyForce;
    private Vector3 mSurfacePos0;
    private Vector3 mSurfacePos1;

    private void Awake()
    {
        mVolumeSubmerged = 0;
        mDiameter = mRadius * 2;
        mVolumeCompletelySubmerged = (4.0f/3.0f) * Mathf.PI * Mathf.Pow(mRadius, 3);
        mBuoyancyForce = new Vector3();
    }

    private float GetDepth(Vector3 inPos)
    {
        // Positive when inPos is below the surface.
        return GetSurfacePos(inPos).y - inPos.y;
    }

    private Vector3 GetSurfacePos(Vector3 inPos)
    {
        // The surface point is always the point straight above or below inPos at height 0.
        Vector3 _pos = new Vector3(inPos.x, 0.0f, inPos.z);
        return _pos;
    }

    public bool IsUnderwater
    {
        get { return mIsUnderwater; }
    }

    public float GetVolumeCompletelySubmerged()
    {
        return mVolumeCompletelySubmerged;
    }

    void FixedUpdate()
    {
        if (mIsActive)
        {
            UpdateOceanHitData();
            UpdateForces();
        }
    }

    public Vector3 GetBuoyancyForce()
    {
        return mBuoyancyForce;
    }

    /// <summary>
    /// Intersects the z-aligned line through two surface samples one radius ahead and behind with
    /// the sphere, solving |p0 + t(p1 - p0) - centre|² = r² for t. The chord midpoint then gives
    /// submerged height. With these samples a = 4r², b = -4r² and c = y², where y is the centre
    /// height, so the result reduces to r - y.
    /// </summary>
    float GetHeightOfWater()
    {
        float a, b, c; // polynomial coefficients
        float d; // discriminant
        float f0, f1; // possible solutions

        Vector3 _pos = transform.position;

        _pos.z += mRadius;
        Vector3 _samplePoint0 = GetSurfacePos(_pos);
        _pos.z -= mDiameter;
        Vector3 _samplePoint1 = GetSurfacePos(_pos);

        Vector3 temp = new Vector3();
        _pos = transform.position;
        temp.x = _samplePoint1.x - _samplePoint0.x;
        temp.y = _samplePoint1.y - _samplePoint0.y;
        temp.z = _samplePoint1.z - _samplePoint0.z;
        a = temp.x*temp.x + temp.y*temp.y + temp.z*temp.z;

        b =  2*(temp.x*(_samplePoint0.x-_pos.x) + temp.y*(_samplePoint0.y-_pos.y) + temp.z*(_samplePoint0.z-_pos.z));
        
        c = _pos.x*_pos.x + _pos.y*_pos.y + _pos.z*_pos.z;
        c += _samplePoint0.x*_samplePoint0.x + _samplePoint0.y*_samplePoint0.y + _samplePoint0.z*_samplePoint0.z;
        c -= 2 * (_pos.x*_samplePoint0.x + _pos.y*_samplePoint0.y + _pos.z*_samplePoint0.z);
        c -= mRadius*mRadius;

        d = b*b-4*a*c;
        // a under 0.01 (radius below 0.05 with these samples) or a negative discriminant (centre
        // more than a radius from the surface line) returns a full diameter.
        if(Mathf.Abs(a) < 0.01 || d < 0.0f)
        {
            return mDiameter;
        }
        
        f0 = (-b+Mathf.Sqrt(d)) / (2*a);
        f1 = (-b-Mathf.Sqrt(d)) / (2*a);

        Vector3 p1 = _samplePoint0 + f0* (_samplePoint1-_samplePoint0);
        Vector3 p0 = _samplePoint0 + f1*(_samplePoint1-_samplePoint0);

        float dis = Vector3.Distance(p1, p0);
        Vector3 vec = -Vector3.Normalize(p0-p1);
        Vector3 mid = p0+vec*(dis / 2);

        dis = Vector3.Distance(mid, transform.position);
        float height = 0.0f;
        // Midpoint at or above the centre means the centre is underwater. Example r 0.5, centre y
        // -0.2: (0.5 + 0.2/1) * 1 = 0.7. With centre y 0.2 the else branch gives (0.5 - 0.2) =
        // 0.3.
        if(mid.y >= transform.position.y)
        {
            height = 0.5f + dis / mDiameter;
        }
        else
        {
            height = (mRadius - dis) / mDiameter;
        }
        return height*mDiameter;
    }

    void OnDrawGizmos()
    {
        if (!mIsActive)
        {
            return;
        }
        Gizmos.DrawWireSphere(transform.position, mRadius);
    }

    #region Public Methods

    public void SetIsActive(bool inIsActive)
    {
        mIsActive = inIsActive;
    }

    #endregion

    void UpdateForces()
    {
        if(mIsUnderwater)
        {
            // Ratio from 0 to 1 of submerged volume to whole-sphere volume.
            float _percentSubmerged = mVolumeSubmerged / mVolumeCompletelySubmerged;

            // Archimedes' force: displaced volume times density times gravity, made upward by
            // negating the negative gravity.
            mBuoyancyForce.y = mVolumeSubmerged * kWATER_DENSITY * -Physics.gravity.y;
            if (mIsHorizontalForceActive)
            {
                // With the flat surface from GetSurfacePos both sample points share the centre's
                // height, so the two depths are equal and this term evaluates to zero.
                mBuoyancyForce.z = kWATER_DENSITY * Physics.gravity.y * mVolumeSubmerged * ((mDepthLeft - mDepthRight) / mRadius);
            }
            else
            {
                mBuoyancyForce.z = 0.0f;
            }

            if (mOnBuoyancyUpdated != null)
            {
                mOnBuoyancyUpdated(transform.position,
                    mBuoyancyForce,
                    mRigidbody,
                    _percentSubmerged);
            }
        }
    }
    void UpdateOceanHitData()
    {
        // Lowest point of the sphere; the sphere counts as touching water only when this point is
        // below the surface.
        Vector3 _pos = new Vector3(transform.position.x, transform.position.y - mRadius, transform.position.z);
        Vector3 _surfavcePosition = GetSurfacePos(_pos);

        if (_surfavcePosition.y > _pos.y)
        {
            mIsUnderwater = true;

            // Samples one radius forward and back along z at the centre's height.
            _pos.z += mRadius;
            _pos.y += mRadius;
            mDepthLeft = GetDepth(_pos);
            _pos.z -= (mRadius * 2.0f);
            mDepthRight = GetDepth(_pos);

            float _HW = GetHeightOfWater();
            if (_HW >= mDiameter)
            {
                mVolumeSubmerged = mVolumeCompletelySubmerged;
            }
            else if(_HW <= 0.0f)
            {
                mIsUnderwater = false;
                mVolumeSubmerged = 0.0f;
            }
            else
            {
                // _base is the radius of the cap's circular base, a² = h(2r - h). πh(3a² + h²)/6
                // is the cap volume. Example h 0.3, r 0.5: a² = 0.21 and the volume is about
                // 0.113.
                float _base = Mathf.Sqrt(_HW * (mDiameter - _HW));
                mVolumeSubmerged = (1.0f / 6.0f) * Mathf.PI * _HW * (3 * Mathf.Pow(_base, 2) + Mathf.Pow(_HW, 2));
            }
        }
        else
        {
            mIsUnderwater = false;
            mVolumeSubmerged = 0.0f;
            mBuoyancyForce = Vector3.zero;
        }
    }
}
