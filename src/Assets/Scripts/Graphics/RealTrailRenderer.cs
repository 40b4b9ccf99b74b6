/*
 * Builds a ribbon mesh behind a target Transform. Each UpdateTrail call ages the trail by a
 * caller-supplied time step, appends the target's current pose to a ring buffer of samples, drops
 * samples older than config_.time, and rebuilds the vertex, normal, UV and color arrays. Awake
 * creates the mesh once with fixed triangle indices, so later frames only rewrite vertex data, and
 * unused vertices collapse onto the last written one. Play and Stop gate UpdateTrail, and
 * ResetTrail empties the buffer. Samples are joined by cubic Bezier curves resampled at
 * config_.minVertexDistance spacing, with width and color varying by age.
 */
using UnityEngine;

public class RealTrailRenderer : MonoBehaviour {
	/// <summary>
	/// Inspector settings. Samples live for time seconds, and width blends from startWidth at the
	/// newest sample to endWidth at the oldest. colors needs at least five entries, one bounding
	/// each quarter of the age range.
	/// </summary>
	[System.Serializable]
	public class RealTrailRendererConfig
	{
		public Vector3 targetPosition_;
		public float time = 0.2f;
		public float startWidth = 0.5f;
		public float endWidth = 1.0f;
		public Color[] colors = new Color[5];
		public float minVertexDistance = 0.5f;
		public Material material_;
	}
	/// <summary>
	/// One recorded pose of the target. positionLeft_ and positionRight_ are recomputed from
	/// position_, right_ and the current width on every CreateMesh.
	/// </summary>
	private struct TrailElement
	{
		public Vector3 position_;
		public Quaternion rotation_;
		public float time_;
		public Vector3 right_, up_;
		public Vector3 positionLeft_, positionRight_;
	};

	public RealTrailRendererConfig config_;
	private MeshRenderer meshRenderer;
	private MeshFilter meshFilter;
	private Mesh mesh;
	/// <summary>
	/// Read only in Awake, which sizes the vertex and index arrays from it, so changing it
	/// afterwards has no effect.
	/// </summary>
	public int trailNumberMax_ = 150;
	private const int trailSize_ = 1000;
	/// <summary>
	/// Ring buffer: live samples run from trailStart_ for trailLength_ entries, wrapping modulo
	/// trailSize_, with the oldest at trailStart_.
	/// </summary>
	private TrailElement[] trailList_ = new TrailElement[trailSize_];
	private int verticesNumberMax_;
	private Vector3[] vertices_;
	private int trianglesNumberMax_;
	private int[] triangles_;
	private Vector2[] uv_;
	private Vector3[] normals_;
	private Color[] colors_;
	private int trailStart_, trailLength_;
	/// <summary>
	/// Trail clock advanced only by UpdateTrail; sample ages are measured against it rather than
	/// Time.time.
	/// </summary>
	private float activeTime_;
	private bool isPlaying_;
	public Transform target_;
	// Use this for initialization
	void Awake () {
		// Two vertices (left, right) per emitted row, with one quad of two triangles between
		// consecutive rows. For example, 150 rows give 300 vertices and 149 × 6 = 894 indices.
		this.verticesNumberMax_ = this.trailNumberMax_ * 2;
		this.trianglesNumberMax_ = (this.trailNumberMax_ - 1) * 6;
		this.meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
		if(meshRenderer == null)
		{
			gameObject.AddComponent<MeshRenderer>();
			meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
		}

		meshFilter = this.gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			gameObject.AddComponent<MeshFilter>();
			meshFilter = this.gameObject.GetComponent<MeshFilter>();
		}
		// MeshFilter.mesh gives this component its own mesh instance, which OnDestroy destroys.
		this.mesh = meshFilter.mesh;
		this.vertices_ = new Vector3[this.verticesNumberMax_];
		this.triangles_ = new int[this.trianglesNumberMax_];
		this.uv_ = new Vector2[this.verticesNumberMax_];
		this.normals_ = new Vector3[this.verticesNumberMax_];		
		this.colors_ = new Color[this.verticesNumberMax_];		
		int startCounter = 0;
		// Quad k joins rows k and k+1. The first quad is triangles (0,1,2) and (3,2,1), and the
		// last starts at vertex 296 and reaches 299, the final vertex.
		for (int i=0; i<this.trianglesNumberMax_; i+=6)
		{
			this.triangles_[i] = startCounter;
			this.triangles_[i+1] = startCounter + 1;
			this.triangles_[i+2] = startCounter + 2;
			
			this.triangles_[i+3] = startCounter + 3;
			this.triangles_[i+4] = startCounter + 2;
			this.triangles_[i+5] = startCounter + 1;

			startCounter += 2;
		}
		// U is 0 on the left edge and 1 on the right; V is rewritten every frame with the age
		// fraction.
		for (int i=0; i<this.verticesNumberMax_; i+=2)
		{
			this.uv_[i].x = 0.0f;
			this.uv_[i+1].x = 1.0f;
		}

		
		// Vertices are assigned before triangles so that the indices refer to existing vertices.
		this.mesh.vertices = vertices_;
		this.mesh.triangles = this.triangles_;
		this.mesh.uv = this.uv_;

		this.ResetTrail();
	}
	void OnDestroy () {
		Destroy(this.mesh);
	}
	/// <summary>
	/// Also reassigns config_.material_ to the renderer. With zero samples and a positive
	/// minVertexDistance, CreateMesh places every vertex at the origin, hiding the trail.
	/// </summary>
	public void ResetTrail()
	{
		activeTime_ = 0.0f;
		MeshRenderer meshRenderer = this.GetComponent<MeshRenderer>();
		if (meshRenderer != null) 
		{
			meshRenderer.material = this.config_.material_;
		}

		trailStart_ = 0;
		trailLength_ = 0;
		this.CreateMesh();
	}
	public void Play()
	{
		isPlaying_ = true;
	}
	public void Stop()
	{
		isPlaying_ = false;
	}
	/// <summary>
	/// _time is the step to age the trail by. Nothing happens while stopped or for a zero or
	/// negative step, so the trail freezes in place rather than fading.
	/// </summary>
	public void UpdateTrail(float _time)
	{
		if (!isPlaying_) 
		{
			return;
		}
		if(_time <= 0.0f)
		{
			return;
		}
		this.activeTime_ += _time;

		this.AddTrail(_time);
		

		this.CreateMesh();
	}
	private void AddTrail(float _time)
	{
		TrailElement tempTrail;
	
		bool deleteFirst = true;
		// Drops head samples while their age exceeds config_.time. For example, with time 0.2 and
		// activeTime_ 1.0, a head sample at 0.75 (age 0.25) is removed, while one at 0.85 (age
		// 0.15) stays and ends the loop.
		while (deleteFirst)
		{
			if(this.trailLength_ > 0)
			{
				if (this.activeTime_ - this.trailList_[this.trailStart_].time_ > this.config_.time) 
				{
					this.trailStart_ = (this.trailStart_+1)%trailSize_;
					--this.trailLength_;
				}
				else
				{
					deleteFirst = false;
				}
			}
			else
			{
				deleteFirst = false;
			}
		}


		tempTrail.time_ = this.activeTime_;
		tempTrail.position_ = this.target_.position;
		tempTrail.rotation_ = this.target_.rotation;
		// The target's local right and up axes in world space, used for the ribbon's sideways
		// offset and its normal.
		tempTrail.right_ = tempTrail.rotation_ * Vector3.right;
		tempTrail.up_ = tempTrail.rotation_ * Vector3.up;
		tempTrail.positionLeft_ = Vector3.zero;
		tempTrail.positionRight_ = Vector3.zero;
		
		// Writes just past the newest live sample, at the tail of the ring.
		int trailEnd = (this.trailStart_ + this.trailLength_)%trailSize_;
		this.trailList_[trailEnd] = tempTrail;
		++this.trailLength_;
	}
	private void CreateMesh()
	{
		// The resampling loop below advances by minVertexDistance, so a zero or negative value
		// would never advance; the mesh is left as it was instead.
		if(this.config_.minVertexDistance <= 0.0f)
		{
			return;
		}

		int verticesIdx = 0;
		Vector3 initialVertex = Vector3.zero;

		int index0 = 0, index1 = 0, index2 = 0, index3 = 0;
		float percent, percentSegment, percentSegmentInverse, width;
		float colorPercent, colorPercentInverse;
		float bezierT, bezierT2, bezierT3, bezierInverse, bezierInverse2, bezierInverse3, bezierCoef1, bezierCoef2;
		float distanceStart = 0.0f, distanceEnd = 0.0f, distanceVertex = 0.0f;
		float moduleP0P1 = 0.0f, moduleP1P2 = 0.0f, moduleP2P3 = 0.0f;
		Color tempColor;
		Vector3 tempPosition, tempRight;
		Vector3 p0Left, p1Left, p2Left, p3Left;
		Vector3 p0Right, p1Right, p2Right, p3Right;
		Vector3 vertexLeft, vertexRight, normal;
		// A curve needs at least two samples; otherwise no rows are written and every vertex
		// collapses to initialVertex.
		if (this.trailLength_ >= 2)
		{
			// The age fraction is 0 for the newest sample and 1 at config_.time. For example,
			// startWidth 0.5, endWidth 1.0 and half the lifetime give width 0.75, placing each
			// edge 0.75 from the centre along right_.
			for (int i=this.trailLength_-1; i>=0; --i)
			{
				index0 = (this.trailStart_ + i)%trailSize_;
				percent = (this.activeTime_-this.trailList_[index0].time_)/this.config_.time;
				width = this.config_.startWidth * (1.0f-percent) + this.config_.endWidth * percent;
				tempPosition = this.trailList_[index0].position_;
				tempRight = this.trailList_[index0].right_ * width;
				this.trailList_[index0].positionLeft_ = tempPosition - tempRight;
				this.trailList_[index0].positionRight_ = tempPosition + tempRight;
			}
			// Walks from newest to oldest, keeping a window index0..index3 of previous, current,
			// next and next-after samples, so index1 is sample i. Missing neighbours at either end
			// repeat the nearest sample, and the module values are the centre distances between
			// window neighbours.
			for (int i=this.trailLength_-1; i>=0; --i)
			{
				if( i == this.trailLength_-1)
				{
					index0 = (this.trailStart_ + i)%trailSize_;
					index1 = index0;
					if(i-1 < 0)
					{
						index2 = index1;
						index3 = index2;
					}
					else
					{
						index2 = (this.trailStart_ + i-1)%trailSize_;
						if(i-2 < 0)
						{
							index3 = index2;
						}
						else
						{
							index3 = (this.trailStart_ + i-2)%trailSize_;
						}
					}
					moduleP1P2 = (this.trailList_[index2].position_ - this.trailList_[index1].position_).magnitude;
					moduleP0P1 = moduleP1P2;
					moduleP2P3 = (this.trailList_[index3].position_ - this.trailList_[index2].position_).magnitude;
				}
				else
				{
					// Shifts the window by one sample and reuses the distances already measured,
					// measuring only the new far segment.
					index0 = index1;
					index1 = index2;
					index2 = index3;
					if(i-2 < 0)
					{
						index3 = index2;
					}
					else
					{
						index3 = (this.trailStart_ + i-2)%trailSize_;
					}
					moduleP0P1 = moduleP1P2;
					moduleP1P2 = moduleP2P3;
					if(i-2 >= 0)
					{
						moduleP2P3 = (this.trailList_[index3].position_ - this.trailList_[index2].position_).magnitude;
					}
				}
				// The oldest sample closes the ribbon with its exact edge points, and percent is
				// forced to 1.
				if(i == 0)
				{
					percent = 1.0f;
					normal = this.trailList_[index1].up_;
					vertexLeft = this.trailList_[index1].positionLeft_;
					vertexRight = this.trailList_[index1].positionRight_;
					if(verticesIdx < this.verticesNumberMax_)
					{
						// With percent 1 the last branch applies, so the color is exactly
						// colors[4].
						if(percent < 0.25f)
						{
							colorPercent = percent * 4.0f;
							colorPercentInverse = 1.0f - colorPercent;
							tempColor.r = this.config_.colors[0].r * colorPercentInverse + this.config_.colors[1].r * colorPercent;
							tempColor.g = this.config_.colors[0].g * colorPercentInverse + this.config_.colors[1].g * colorPercent;
							tempColor.b = this.config_.colors[0].b * colorPercentInverse + this.config_.colors[1].b * colorPercent;
							tempColor.a = this.config_.colors[0].a * colorPercentInverse + this.config_.colors[1].a * colorPercent;
						}
						else if(percent < 0.5f)
						{
							colorPercent = (percent-0.25f) * 4.0f;
							colorPercentInverse = 1.0f - colorPercent;
							tempColor.r = this.config_.colors[1].r * colorPercentInverse + this.config_.colors[2].r * colorPercent;
							tempColor.g = this.config_.colors[1].g * colorPercentInverse + this.config_.colors[2].g * colorPercent;
							tempColor.b = this.config_.colors[1].b * colorPercentInverse + this.config_.colors[2].b * colorPercent;
							tempColor.a = this.config_.colors[1].a * colorPercentInverse + this.config_.colors[2].a * colorPercent;
						}
						else if(percent < 0.75f)
						{
							colorPercent = (percent-0.5f) * 4.0f;
							colorPercentInverse = 1.0f - colorPercent;
							tempColor.r = this.config_.colors[2].r * colorPercentInverse + this.config_.colors[3].r * colorPercent;
							tempColor.g = this.config_.colors[2].g * colorPercentInverse + this.config_.colors[3].g * colorPercent;
							tempColor.b = this.config_.colors[2].b * colorPercentInverse + this.config_.colors[3].b * colorPercent;
							tempColor.a = this.config_.colors[2].a * colorPercentInverse + this.config_.colors[3].a * colorPercent;
						}
						else
						{
							colorPercent = (percent-0.75f) * 4.0f;
							colorPercentInverse = 1.0f - colorPercent;
							tempColor.r = this.config_.colors[3].r * colorPercentInverse + this.config_.colors[4].r * colorPercent;
							tempColor.g = this.config_.colors[3].g * colorPercentInverse + this.config_.colors[4].g * colorPercent;
							tempColor.b = this.config_.colors[3].b * colorPercentInverse + this.config_.colors[4].b * colorPercent;
							tempColor.a = this.config_.colors[3].a * colorPercentInverse + this.config_.colors[4].a * colorPercent;
						}

						this.vertices_[verticesIdx] = vertexLeft;
						this.normals_[verticesIdx] = normal;
						this.uv_[verticesIdx].y = percent;
						this.colors_[verticesIdx] = tempColor;
						++verticesIdx;
						
						this.vertices_[verticesIdx] = vertexRight;
						this.normals_[verticesIdx] = normal;
						this.uv_[verticesIdx].y = percent;
						this.colors_[verticesIdx] = tempColor;
						++verticesIdx;
					}
				}
				else
				{		
					// distanceStart and distanceEnd bound the current segment in arc length from
					// the newest sample. distanceVertex is never reset, so rows stay
					// minVertexDistance apart across segments. For example, with spacing 0.5 and
					// segments of 0.7 then 0.6, rows fall at 0 and 0.5, then at 1.0, and the next
					// candidate 1.5 passes 1.3.
					distanceStart = distanceEnd;
					distanceEnd += moduleP1P2;
					// A zero-length segment, such as two identical samples, emits no rows and
					// avoids dividing by zero.
					if(moduleP1P2 > 0.0f)
					{
						for (;distanceVertex<distanceEnd; distanceVertex+=this.config_.minVertexDistance)
						{
							percentSegment = (distanceVertex - distanceStart)/moduleP1P2;
							p0Left = this.trailList_[index0].positionLeft_;
							p0Right = this.trailList_[index0].positionRight_;
							p1Left = this.trailList_[index1].positionLeft_;
							p1Right = this.trailList_[index1].positionRight_;
							p2Left = this.trailList_[index2].positionLeft_;
							p2Right = this.trailList_[index2].positionRight_;
							p3Left = this.trailList_[index3].positionLeft_;
							p3Right = this.trailList_[index3].positionRight_;

							// Maps the row onto the span from sample index0 to index3 as a
							// fraction of its total length. It then evaluates a cubic Bezier for
							// each edge, using those four samples' edge points as control points.
							bezierT = (distanceVertex - distanceStart + moduleP0P1)/(moduleP0P1 + moduleP1P2 + moduleP2P3);
							bezierT2 = bezierT * bezierT;
							bezierT3 = bezierT2 * bezierT;
							bezierInverse = 1.0f - bezierT;
							bezierInverse2 = bezierInverse * bezierInverse;
							bezierInverse3 = bezierInverse2 * bezierInverse;
							bezierCoef1 = 3.0f * bezierInverse2 * bezierT;
							bezierCoef2 = 3.0f * bezierInverse * bezierT2;
							vertexLeft.x = bezierInverse3 * p0Left.x + bezierCoef1 * p1Left.x + bezierCoef2 * p2Left.x + bezierT3 * p3Left.x;
							vertexLeft.y = bezierInverse3 * p0Left.y + bezierCoef1 * p1Left.y + bezierCoef2 * p2Left.y + bezierT3 * p3Left.y;
							vertexLeft.z = bezierInverse3 * p0Left.z + bezierCoef1 * p1Left.z + bezierCoef2 * p2Left.z + bezierT3 * p3Left.z;
							vertexRight.x = bezierInverse3 * p0Right.x + bezierCoef1 * p1Right.x + bezierCoef2 * p2Right.x + bezierT3 * p3Right.x;
							vertexRight.y = bezierInverse3 * p0Right.y + bezierCoef1 * p1Right.y + bezierCoef2 * p2Right.y + bezierT3 * p3Right.y;
							vertexRight.z = bezierInverse3 * p0Right.z + bezierCoef1 * p1Right.z + bezierCoef2 * p2Right.z + bezierT3 * p3Right.z;

							// Age fraction interpolated between samples index1 and index2 by the
							// row's position within the segment; it drives V and the color.
							percent = (this.activeTime_ - this.trailList_[index1].time_ * (1.0f-percentSegment) - this.trailList_[index2].time_ * percentSegment)/this.config_.time;
							percentSegmentInverse = 1.0f - percentSegment;
							// Linear blend of the two samples' up axes, not renormalised.
							normal.x = this.trailList_[index1].up_.x * percentSegmentInverse + this.trailList_[index2].up_.x * percentSegment;
							normal.y = this.trailList_[index1].up_.y * percentSegmentInverse + this.trailList_[index2].up_.y * percentSegment;
							normal.z = this.trailList_[index1].up_.z * percentSegmentInverse + this.trailList_[index2].up_.z * percentSegment;
							// Once the arrays are full, rows are skipped while distanceVertex
							// keeps stepping to the segment's end, and the check after this loop
							// then stops the outer walk.
							if(verticesIdx >= this.verticesNumberMax_)
							{
								continue;
							}

							// Picks the quarter of the age range that percent falls in and blends
							// the two colors bounding it. For example, percent 0.6 gives
							// colorPercent 0.4, which is 60% colors[2] and 40% colors[3].
							if(percent < 0.25f)
							{
								colorPercent = percent * 4.0f;
								colorPercentInverse = 1.0f - colorPercent;
								tempColor.r = this.config_.colors[0].r * colorPercentInverse + this.config_.colors[1].r * colorPercent;
								tempColor.g = this.config_.colors[0].g * colorPercentInverse + this.config_.colors[1].g * colorPercent;
								tempColor.b = this.config_.colors[0].b * colorPercentInverse + this.config_.colors[1].b * colorPercent;
								tempColor.a = this.config_.colors[0].a * colorPercentInverse + this.config_.colors[1].a * colorPercent;
							}
							else if(percent < 0.5f)
							{
								colorPercent = (percent-0.25f) * 4.0f;
								colorPercentInverse = 1.0f - colorPercent;
								tempColor.r = this.config_.colors[1].r * colorPercentInverse + this.config_.colors[2].r * colorPercent;
								tempColor.g = this.config_.colors[1].g * colorPercentInverse + this.config_.colors[2].g * colorPercent;
								tempColor.b = this.config_.colors[1].b * colorPercentInverse + this.config_.colors[2].b * colorPercent;
								tempColor.a = this.config_.colors[1].a * colorPercentInverse + this.config_.colors[2].a * colorPercent;
							}
							else if(percent < 0.75f)
							{
								colorPercent = (percent-0.5f) * 4.0f;
								colorPercentInverse = 1.0f - colorPercent;
								tempColor.r = this.config_.colors[2].r * colorPercentInverse + this.config_.colors[3].r * colorPercent;
								tempColor.g = this.config_.colors[2].g * colorPercentInverse + this.config_.colors[3].g * colorPercent;
								tempColor.b = this.config_.colors[2].b * colorPercentInverse + this.config_.colors[3].b * colorPercent;
								tempColor.a = this.config_.colors[2].a * colorPercentInverse + this.config_.colors[3].a * colorPercent;
							}
							else
							{
								colorPercent = (percent-0.75f) * 4.0f;
								colorPercentInverse = 1.0f - colorPercent;
								tempColor.r = this.config_.colors[3].r * colorPercentInverse + this.config_.colors[4].r * colorPercent;
								tempColor.g = this.config_.colors[3].g * colorPercentInverse + this.config_.colors[4].g * colorPercent;
								tempColor.b = this.config_.colors[3].b * colorPercentInverse + this.config_.colors[4].b * colorPercent;
								tempColor.a = this.config_.colors[3].a * colorPercentInverse + this.config_.colors[4].a * colorPercent;
							}

							this.vertices_[verticesIdx] = vertexLeft;
							this.normals_[verticesIdx] = normal;
							this.uv_[verticesIdx].y = percent;
							this.colors_[verticesIdx] = tempColor;
							++verticesIdx;
							
							this.vertices_[verticesIdx] = vertexRight;
							this.normals_[verticesIdx] = normal;
							this.uv_[verticesIdx].y = percent;
							this.colors_[verticesIdx] = tempColor;
							++verticesIdx;
						}
					}
				}
				// Remembers the last written vertex so that unused slots can collapse onto it.
				if(verticesIdx > 0)
				{
					initialVertex = this.vertices_[verticesIdx-1];
				}
				if(verticesIdx >= this.verticesNumberMax_)
				{
					break;
				}
			}
		}
		// The triangle list is fixed, so leftover quads are made zero-area by placing their
		// vertices on one point rather than shrinking the index buffer.
		for (int i=verticesIdx; i<this.verticesNumberMax_; ++i)
		{
			this.vertices_[i] = initialVertex;
		}

		
		this.mesh.vertices = this.vertices_;
		this.mesh.normals = this.normals_;
		this.mesh.uv = this.uv_;
		this.mesh.colors = this.colors_;
		// Bounds follow the moved vertices so that culling matches the current trail.
		this.mesh.RecalculateBounds();
	}

}
