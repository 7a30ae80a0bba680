/*
 * Builds a layered lightning beam from child objects. Each BeamInfo entry that has a material
 * becomes one child holding a LineRenderer and a LightningEffect; children are made on Start and
 * again whenever Changed is called. Beam keeps the last source and target so that rebuilt children
 * start at them. SetSource, SetTarget and CurveControlPoint forward their values to every child
 * that has a LightningEffect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CALDATO {
    [Serializable]
    public class BeamInfo {
        public Material material = null;
        public bool sparks = false;
        public float width = 100.0f;
        public float noise = 100.0f;
        public float speed = 100.0f;
        public float elem_len = 20.0f;
        public Color color = Color.white;

        /// <summary>
        /// Replaces zero or negative settings with fixed fallbacks, so width -1 becomes 0.02 and
        /// speed 0 becomes 20. elem_len uses a cutoff of 0.01 instead of zero, so 0.005 also
        /// becomes 0.2.
        /// </summary>
        public void _CheckAndUpdate() {
            if (width <= 0.0f)
                width = 0.02f;

            if (noise <= 0.0f)
                noise = 0.05f;

            if (speed <= 0.0f)
                speed = 20.0f;

            if (elem_len <= 0.01f)
                elem_len = 0.2f;
        }
    }

    public class Beam : MonoBehaviour {
        public List<BeamInfo> infoList;

        /// <summary>
        /// Cached endpoints handed to every beam made by _Build. The control point is not cached,
        /// so rebuilt beams start straight.
        /// </summary>
        private Vector3 source_ = Vector3.zero;
        private Vector3 target_ = Vector3.right * 3;

        private void Awake() {
            
        }

        private void Start() {
            _Build();
        }

        private void Update() {

        }

        public void SetSource(Vector3 position) {
            source_ = position;
            // Each child's SetSource runs its LateUpdate at once, so the new position takes effect
            // before this returns.
            for (int i = 0, j = this.gameObject.transform.childCount; i < j; ++i) {
                Transform beamOne = this.gameObject.transform.GetChild(i);

                LightningEffect beam = beamOne.gameObject.GetComponent<LightningEffect>();
                if (beam != null)
                    beam.SetSource(source_);
            }
        }

        public void SetTarget(Vector3 position) {
            target_ = position;
            for (int i = 0, j = this.gameObject.transform.childCount; i < j; ++i) {
                Transform beamOne = this.gameObject.transform.GetChild(i);

                LightningEffect beam = beamOne.gameObject.GetComponent<LightningEffect>();
                if (beam != null)
                    beam.SetTarget(target_);
            }
        }

        public void CurveControlPoint(Vector3 point) {
            for (int i = 0, j = this.gameObject.transform.childCount; i < j; ++i) {
                Transform beamOne = this.gameObject.transform.GetChild(i);

                LightningEffect beam = beamOne.gameObject.GetComponent<LightningEffect>();
                if (beam != null)
                    beam.CurveControlPoint(point);
            }
        }

        public void Changed() {
            _Build();
        }

        protected void _Build() {
            // delete beams.
            for (int i = 0, j = this.gameObject.transform.childCount; i < j; ++i) {
                Transform beamOne = this.gameObject.transform.GetChild(0);

                GameObject.DestroyImmediate(beamOne.gameObject);
            }

            foreach (BeamInfo info in infoList) {
                if (info.material == null)
                    continue;

                GameObject beamObj = new GameObject();
                // IndexOf gives the position in the whole list, skipped entries included. If entry
                // 0 has no material, the first child made is still named beam_1.
                beamObj.name = string.Format("beam_{0}", infoList.IndexOf(info));
                beamObj.AddComponent<LineRenderer>();

                LightningEffect beam = beamObj.AddComponent<LightningEffect>();
                beamObj.transform.parent = this.gameObject.transform;

                if (beam != null) {
                    // set.
                    beam.Initialize(info.material, info.width, info.noise, info.speed, info.elem_len, info.color, info.sparks);
                    beam.SetSource(source_);
                    beam.SetTarget(target_);
                }
            }
        }
    }
}
