/*
 * Draws one jittering lightning line with a LineRenderer. A row of base points runs from source to
 * target, either straight or along a quadratic Bezier curve, and every interior vertex is pushed
 * sideways by noise that glides between random offsets. Initialize must run first, because
 * LateUpdate does nothing until it has. SetSource and SetTarget flag a change and run LateUpdate
 * at once, which resizes the arrays for the new length. Each frame a timer picks new random
 * targets when it reaches delay_, and _UpdateNoise blends toward them.
 */
using UnityEngine;

namespace CALDATO {
    public class LightningEffect : MonoBehaviour {
        private LineRenderer lineRenderer_;                 // LineRenderer 
        private bool curved_ = false;                       // 곡선 형태로 표현할 것인지?
        private bool position_changed_ = false;             // source, target 이 변경 되었는지?
        private bool initialized_ = false;                  // 일번이상 초기화 되었는지.

        private Vector3[] elem_pos_;						// 광선을 구성하는 조각들의 좌표.
        /// <summary>
        /// Per-vertex noise is kept as old, new and current triplets. The plain arrays give the
        /// offset along the first perpendicular and the _y arrays along the second; cur slides from
        /// old to new as the timer runs.
        /// </summary>
        private float[] old_noise_pos_value_;				// noise 적용.
        private float[] new_noise_pos_value_;
        private float[] cur_noise_pos_value_;
        private float[] old_noise_pos_y_value_;
        private float[] new_noise_pos_y_value_;
        private float[] cur_noise_pos_y_value_;

        private Transform myTrans_;							// 나의 Transform 이다.
        /// <summary>
        /// Grows by speed_ per second. When it reaches delay_, a new noise step starts and the
        /// timer resets to zero.
        /// </summary>
        private float curTime_ = 0.0f;

        // 광선 외관정보.
        private Color color_ = Color.white;
        private float speed_ = 30.0f;						// 지그재그 노이즈를 얼마나 자주 발생할 것인지?
        private float noise_ = 4.0f;						// 지그재그 극단 좌표.
        private float elem_len_ = 0.2f;						// 광선을 구성하는 조각이 차지하는 명목상 길이.

        // 선 정보.
        private Vector3 source_ = Vector3.zero;				// 시작 지점.
        private Vector3 target_ = Vector3.right * 3;		// 목표 지점.
        private Vector3 bezier_control_point_ = Vector3.zero;	// 곡선 형태로 연결 될 경우 컨트롤 포인트.

        /// <summary>
        /// Length of elem_pos_, of all six noise arrays and of the LineRenderer vertex list. Every
        /// loop indexes them together, and Initialize and _RebuildBeam keep them equal.
        /// </summary>
        private int elem_count_ = 2;						// 빔을 구성하는 요소의 개수 이다.
        /// <summary>
        /// Timer threshold. With delay_ 1 and speed_ 30, a new set of random offsets is chosen
        /// every 1/30 of a second.
        /// </summary>
        private float delay_ = 1.0f;

        private void Start() {

        }

        private void LateUpdate() {
            if (initialized_ == false)
                return;

            if (this.position_changed_) {
                _RebuildBeam();
                this.position_changed_ = false;
            }

            float dt = Time.deltaTime;
            curTime_ += (speed_ * dt);

            // When the threshold is reached, the current offsets become the old ones and fresh
            // targets are drawn. Resetting the timer to zero restarts the blend from those old
            // values.
            if (curTime_ >= delay_) {
                this._UpdatePoints();

                curTime_ = 0.0f;
            }

            // The two ends are pinned every frame. _UpdateNoise only touches vertices 1 to
            // elem_count_ - 2, so the endpoints never jitter.
            lineRenderer_.SetPosition(0, source_);
            lineRenderer_.SetPosition(elem_count_ - 1, target_);

            this._UpdateNoise();
        }

	    #region Interface.

        public void Initialize(Material material, float width, float noise,
                float speed, float elem_len, Color color, bool sparks)
        {
            noise_ = noise;
            speed_ = speed;
            elem_len_ = elem_len;
            color_ = color;
            Color temp = color_;
            temp.a = 255.0f;

            Vector3 temp_dir = target_ - source_;
            // Rounds length divided by elem_len to the nearest whole count, with a minimum of 2.
            // With the default source at the origin, the target three units along x and elem_len
            // 0.2, this gives (int)(15 + 0.5) = 15 vertices.
            elem_count_ = (int)((temp_dir.magnitude / elem_len) + 0.5f);
            if (elem_count_ < 2)
                elem_count_ = 2;

            lineRenderer_ = this.gameObject.GetComponent<LineRenderer>();
            lineRenderer_.material = material;
            lineRenderer_.useWorldSpace = true;        // 월드 좌표를 갖도록.
            lineRenderer_.SetColors(temp, temp);
            lineRenderer_.SetWidth(width, width);
            lineRenderer_.SetVertexCount(elem_count_);
            elem_pos_ = new Vector3[elem_count_];

            old_noise_pos_value_ = new float[elem_count_];
            new_noise_pos_value_ = new float[elem_count_];
            cur_noise_pos_value_ = new float[elem_count_];
            old_noise_pos_y_value_ = new float[elem_count_];
            new_noise_pos_y_value_ = new float[elem_count_];
            cur_noise_pos_y_value_ = new float[elem_count_];

            _UpdatePoints();

            initialized_ = true;
        }

        public void SetSource(Vector3 position) {
            // Only a real change sets the flag, so passing the same position again skips the
            // rebuild. Once initialized, the LateUpdate call also advances the noise timer by
            // speed times deltaTime.
            if (source_ != position) {
                position_changed_ = true;
            }

            source_ = position;
            this.LateUpdate();
        }

        public void SetTarget(Vector3 position) {
            if (target_ != position) {
                position_changed_ = true;
            }

            target_ = position;
            this.LateUpdate();
        }

        /// <summary>
        /// Only records the point. Base positions move onto the curve at the next _UpdatePoints,
        /// and the 1.5 factor on the vertex count waits for the next source or target change.
        /// </summary>
        public void CurveControlPoint(Vector3 point) {
            bezier_control_point_ = point;
            curved_ = true;
        }

	    #endregion

        // Private.
        private void _UpdatePoints() {
            Vector3 temp_dir = target_ - source_;
            temp_dir.Normalize();
            Vector3 temp_updir = Vector3.Cross(temp_dir, Vector3.up);
            Vector3 temp_rightdir = Vector3.Cross(temp_updir, temp_dir);

            Vector3 last_pos = elem_pos_[0];

            for (int i = 0; i < elem_count_; ++i) {
                // 각 조각의 포인트.
                if (curved_) {
                    // Curved points sit at t = i / (elem_count_ - 1). With 15 vertices, vertex 7
                    // lies at t = 0.5 and the last vertex at t = 1, which is the target.
                    elem_pos_[i] = this._GetCurvePoint(source_, bezier_control_point_,  
                        target_, (float)i / (float)(elem_count_ - 1));
                    temp_dir = elem_pos_[i] - last_pos;
                    temp_dir.Normalize();

                    temp_updir = Vector3.Cross(temp_dir, Vector3.up);
                    temp_rightdir = Vector3.Cross(temp_updir, temp_dir);
                    last_pos = elem_pos_[i];
                } else {
                    // Straight points are spaced elem_len_ apart from the source. With 15 vertices
                    // at 0.2 they run from 0 to 2.8, and LateUpdate pins the last one to the
                    // target.
                    elem_pos_[i] = source_ + (temp_dir * elem_len_ * System.Convert.ToSingle(i));
                }

                // The current blend becomes the new start, so each noise step continues from where
                // the previous blend stood instead of jumping.
                old_noise_pos_value_[i] = cur_noise_pos_value_[i];
                new_noise_pos_value_[i] = Random.Range(-noise_, noise_);

                old_noise_pos_y_value_[i] = cur_noise_pos_y_value_[i];
                new_noise_pos_y_value_[i] = Random.Range(-noise_, noise_);
            }
        }

        private void _UpdateNoise() {
            Vector3 temp_dir = target_ - source_;
            temp_dir.Normalize();
            // updir is the beam direction crossed with world up, and rightdir is perpendicular to
            // both. For a beam pointing straight up or down, both are zero and no sideways offset
            // is applied.
            Vector3 temp_updir = Vector3.Cross(temp_dir, Vector3.up);
            Vector3 temp_rightdir = Vector3.Cross(temp_updir, temp_dir);

            Vector3 new_pos = Vector3.zero;
            Vector3 last_pos = elem_pos_[0];
            float sub_noise = 0.0f;
            float sub_noise_y = 0.0f;
            // The blend factor is the timer fraction, capped at 1. With curTime_ 0.25, old 0 and
            // new 2, the offset becomes 0.5.
            float interpolate = curTime_ / delay_;
            if (interpolate > 1.0f)
                interpolate = 1.0f;

            for (int i = 1; i < elem_count_ - 1; ++i)
            {

                new_pos = elem_pos_[i];
                if (curved_) {
                    // Curved beams take the direction from the previous base point, so the
                    // sideways offsets follow the bend.
                    temp_dir = elem_pos_[i] - last_pos;
                    temp_dir.Normalize();

                    temp_updir = Vector3.Cross(temp_dir, Vector3.up);
                    temp_rightdir = Vector3.Cross(temp_updir, temp_dir);
                    last_pos = elem_pos_[i];
                }

                sub_noise = new_noise_pos_value_[i] - old_noise_pos_value_[i];
                sub_noise_y = new_noise_pos_y_value_[i] - old_noise_pos_y_value_[i];
                cur_noise_pos_value_[i] = old_noise_pos_value_[i] + (sub_noise * interpolate);
                cur_noise_pos_y_value_[i] = old_noise_pos_y_value_[i] + (sub_noise_y * interpolate);

                new_pos += (temp_updir * cur_noise_pos_value_[i]);
                new_pos += (temp_rightdir * cur_noise_pos_y_value_[i]);

                lineRenderer_.SetPosition(i, new_pos);
            }
        }

        private void _RebuildBeam() {
            // 보간 데이터 백업 처리.
            float[] new_temp = new_noise_pos_value_;
            float[] old_temp = old_noise_pos_value_;
            float[] cur_temp = cur_noise_pos_value_;
            float[] new_temp_y = new_noise_pos_y_value_;
            float[] old_temp_y = old_noise_pos_y_value_;
            float[] cur_temp_y = cur_noise_pos_y_value_;

            // 갯수 갱신.
            Vector3 temp_dir = target_ - source_;
            float target_len = temp_dir.magnitude;
            if (curved_) {
                // Curved beams get 1.5 times the straight-line count. Three units at elem_len 0.2
                // give 15 vertices straight and (int)(22.5 + 0.5) = 23 curved.
                target_len *= 1.5f;
            }

            int elem_count = (int)((target_len / elem_len_) + 0.5f);
            if (elem_count < 2)
                elem_count = 2;

            temp_dir.Normalize();

            // 배열 크기 변경.
            if (elem_count_ != elem_count) {
                elem_pos_ = new Vector3[elem_count];

                new_noise_pos_value_ = new float[elem_count];
                old_noise_pos_value_ = new float[elem_count];
                cur_noise_pos_value_ = new float[elem_count];
                new_noise_pos_y_value_ = new float[elem_count];
                old_noise_pos_y_value_ = new float[elem_count];
                cur_noise_pos_y_value_ = new float[elem_count];

                lineRenderer_.SetVertexCount(elem_count);
            }

            // 증가/감소.
            int min_count = 0;
            int max_count = 0;
            if (elem_count_ > elem_count) {
                min_count = elem_count;
                max_count = elem_count_;
            } else {
                min_count = elem_count_;
                max_count = elem_count;
            }

            // Vertices present both before and after keep their noise triplets, so their jitter
            // continues without a jump.
            for (int i = 0; i < min_count; ++i) {
                // 각 조각의 포인트.
                if (curved_) {
                    elem_pos_[i] = this._GetCurvePoint(source_,	bezier_control_point_,
                        target_, (float)i / (float)(max_count - 1));
                } else {
                    elem_pos_[i] = source_ + (temp_dir * elem_len_ * System.Convert.ToSingle(i));
                }

                new_noise_pos_value_[i] = new_temp[i];
                old_noise_pos_value_[i] = old_temp[i];
                cur_noise_pos_value_[i] = cur_temp[i];
                new_noise_pos_y_value_[i] = new_temp_y[i];
                old_noise_pos_y_value_[i] = old_temp_y[i];
                cur_noise_pos_y_value_[i] = cur_temp_y[i];
            }

            float interpolate = curTime_ / delay_;
            if (curTime_ > delay_)
                interpolate = 1.0f;

            // Vertices added by growth get random start and target offsets, and their current
            // value is set at the same blend point as the rest. Growing from 15 to 20 fills
            // indices 15 to 19.
            if (elem_count_ < elem_count) {
                for (int i = elem_count_; i < elem_count; ++i) {
                    // 각 조각의 포인트.
                    if (curved_) {
                        elem_pos_[i] = this._GetCurvePoint(source_, bezier_control_point_,
                            target_, (float)i / (float)(elem_count - 1));
                    } else {
                        elem_pos_[i] = source_ + (temp_dir * elem_len_ * System.Convert.ToSingle(i));
                    }

                    old_noise_pos_value_[i] = Random.Range(-noise_, noise_);
                    new_noise_pos_value_[i] = Random.Range(-noise_, noise_);
                    old_noise_pos_y_value_[i] = Random.Range(-noise_, noise_);
                    new_noise_pos_y_value_[i] = Random.Range(-noise_, noise_);

                    float sub_noise = new_noise_pos_value_[i] - old_noise_pos_value_[i];
                    float sub_noise_y = new_noise_pos_y_value_[i] - old_noise_pos_y_value_[i];
                    cur_noise_pos_value_[i] = old_noise_pos_value_[i] + (sub_noise * interpolate);
                    cur_noise_pos_y_value_[i] = old_noise_pos_y_value_[i] + (sub_noise_y * interpolate);
                }
            }


            // Assigned last because the loops above compare the old count with the new one.
            elem_count_ = elem_count;
        }

        // 2차 베지어 곡선.
        private Vector3 _GetCurvePoint(Vector3 P0, Vector3 P1, Vector3 P2, float t) {
            // t == 0 시작점.
            // t == 1 끝점.
            Vector3 result = Vector3.zero;

            // At t = 0.5 the weights are 0.25, 0.5 and 0.25, so the point lies halfway between the
            // control point and the midpoint of the two ends.
            result += (1.0f - t) * (1.0f - t) * P0;
            result += 2.0f * (1.0f - t) * t * P1;
            result += t * t * P2;

            return result;
        }

        private float _GetCurveLength(Vector3 P0, Vector3 P1, Vector3 P2) {
            Vector3 at = Vector3.zero;
            Vector3 bt = Vector3.zero;

            at.x = P0.x - (2.0f * P1.x) + P2.x;
            at.y = P0.y - (2.0f * P1.y) + P2.y;

            bt.x = (2.0f * P1.x) - (2.0f * P0.x); 
            bt.y = (2.0f * P1.y) - (2.0f * P0.y);

            float A = 4.0f * (at.x * at.x + at.y * at.y);
            float B = 4.0f * (at.x * bt.x + at.y * bt.y);
            float C = bt.x * bt.x + bt.y * bt.y;
            float sqrtABC = 2.0f * (float)System.Math.Sqrt(A + B + C);
            float sqrtA = (float)System.Math.Sqrt(A);
            float A32 = 2.0f * A * sqrtA;
            float sqrtC = 2.0f * (float)System.Math.Sqrt(C);
            float BA = B / sqrtA;

            return (A32 * sqrtABC + sqrtA * B * (sqrtABC - sqrtC) + (4.0f * C * A - B * B) *
                (float)System.Math.Log((2.0f * sqrtA + BA + sqrtABC) / (BA + sqrtC))) / (4.0f * A32);
        }
    }
}
