/*
 * Each physics step works out a force on a sphere of radius mRadius and passes it, with the
 * current position, to HandleBuoyancyForce subscribers instead of applying it. Water height and
 * surface normal come from an optional HandleSurfaceInfoRequest subscriber. Without one, both stay
 * zero, so the water level is y = 0 and buoyancy is scaled by Vector3.up. Above water only air
 * drag is reported; once submerged, the force is spherical-cap buoyancy plus water drag. Speed is
 * the distance moved since the previous step, tracked in mLastPos.
 */
using System;
using UnityEngine;

public class NoBuoyantSphere : MonoBehaviour 
{
    public delegate void OnForceUpdate(Vector3 inForce, Vector3 inPos);
    public delegate void OnSurfaceInfoRequest(Vector3 inPos, ref float inHeight, ref Vector3 inNormal);
    public float mRadius = 0.5f;
    private const float kSPHERE_DRAG_COEFFICIENT = 0.47f;
    private const float kWATER_DENSITY = 1030.0f;
    private const float kAIR_DENSITY = 0.96f;
    private float mDiameter;
    private float mVolume;
    private Transform mTransform;
    public event OnForceUpdate HandleBuoyancyForce;
    public event OnSurfaceInfoRequest HandleSurfaceInfoRequest;
    private Vector3 mLastPos;

    void Awake()
    {
        mTransform = transform;
        mDiameter = mRadius * 2;
        mLastPos = mTransform.position;
        mVolume = (4.0f/3.0f) * Mathf.PI * Mathf.Pow(mRadius, 3);
    }
    void FixedUpdate()
    {
        // With no force subscriber nothing is computed and mLastPos is not advanced, so the first
        // step after subscribing sees the whole distance moved in the meantime.
        if (HandleBuoyancyForce == null)
        {
            return;
        }

        bool _isSurfaceInfoRequestAvailable = false;
        float _buoyantForce = 0.0f;
        float _submergedHeight = 0.0f;
        float _waterHeight = 0.0f;
        float _velocityMag = 0.0f;
        float _dragMag = 0.0f;
        Vector3 _forces = Vector3.zero;
        Vector3 _surfaceNormal = Vector3.zero;

        if (HandleSurfaceInfoRequest != null)
        {
            _isSurfaceInfoRequestAvailable = true;
            HandleSurfaceInfoRequest.Invoke(mTransform.position, ref _waterHeight, ref _surfaceNormal);
        }

        // Depth of the sphere's lowest point below the water. Example: radius 0.5, centre y 0.2,
        // water 0 gives 0 - (0.2 - 0.5) = 0.3.
        _submergedHeight = _waterHeight - (mTransform.position.y - mRadius);
        if (_submergedHeight > mDiameter)
        {
            _submergedHeight = mDiameter; 
        }
        
        if (_submergedHeight <= 0.0f)
        {
            // Speed is distance per fixed step, not divided by time. When the sphere has not
            // moved, Vector3.Normalize of a near-zero vector gives zero, so drag is zero.
            _velocityMag = Vector3.Magnitude(mTransform.position - mLastPos);
            _dragMag = 0.5f * kAIR_DENSITY * (_velocityMag * _velocityMag) * kSPHERE_DRAG_COEFFICIENT * (mRadius * mRadius * Mathf.PI);
            Vector3 _dragDir = -Vector3.Normalize(mTransform.position - mLastPos);
            _forces += _dragMag * _dragDir;
            mLastPos = mTransform.position;
            HandleBuoyancyForce.Invoke(_forces, mTransform.position);
            return;
        }

        // Spherical cap volume πh²(3r - h)/3. At h = 0.3 and r = 0.5 this is about 0.113, and at h
        // = 2r it equals the full sphere.
        float _spherecap = Mathf.PI * _submergedHeight * _submergedHeight * (3 * mRadius - _submergedHeight) * 0.333333f;
        // Physics.gravity.y is negative, so the negated product points upward: 0.113 * 1030 * 9.81
        // is about 1143.
        _buoyantForce = _spherecap * -kWATER_DENSITY * Physics.gravity.y;
        
        if(_isSurfaceInfoRequestAvailable)
        {
            _forces = _buoyantForce * _surfaceNormal;
        }
        else
        {
            _forces = _buoyantForce * Vector3.up;
        } 

        _velocityMag = Vector3.Magnitude(mTransform.position - mLastPos);
        // Drag area grows with depth up to half submersion, then stays at the full cross-section
        // πr².
        float _tempHeight = Mathf.Clamp(_submergedHeight / mRadius, 0.0f, 1.0f);
        _dragMag = 0.5f * kWATER_DENSITY * (_velocityMag * _velocityMag) * kSPHERE_DRAG_COEFFICIENT * (mRadius * mRadius * Mathf.PI * _tempHeight);
        Vector3 _dir = -Vector3.Normalize(mTransform.position - mLastPos);
        _forces += _dragMag * _dir;

        mLastPos = mTransform.position;
        HandleBuoyancyForce.Invoke(_forces, mTransform.position);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, mRadius);
    }
}
