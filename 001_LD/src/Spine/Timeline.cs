namespace Spine {
    /// <summary>
    /// alpha sets how strongly this timeline's values are mixed into the skeleton.
    /// </summary>
    public interface Timeline {
        /** Applies this timeline to the skeleton. If time() has passed since the last time, the events are added to the list. */
        void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
    }
}
