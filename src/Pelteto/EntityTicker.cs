using System.Collections.Generic;

namespace Pelteto
{
    /// <summary>
    /// Ticks every spawned entity once a frame (GameManager.Update). Entities added or removed
    /// during a tick take effect from the next one.
    /// </summary>
    public class EntityTicker
    {
        List<BaseEntity> _entities = new List<BaseEntity>();
        List<BaseEntity> _ticking = new List<BaseEntity>();

        public void add(BaseEntity entity)
        {
            if (!_entities.Contains(entity))
            {
                _entities.Add(entity);
            }
        }

        public void remove(BaseEntity entity)
        {
            _entities.Remove(entity);
        }

        public void tick()
        {
            _ticking.AddRange(_entities);
            for (int i = 0, count = _ticking.Count; i < count; ++i)
            {
                BaseEntity entity = _ticking[i];
                if (entity != null && _entities.Contains(entity))
                {
                    entity.tick();
                }
            }
            _ticking.Clear();
            _entities.RemoveAll(e => e == null);
        }
    }
}
