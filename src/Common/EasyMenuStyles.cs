/*
 * Holds menu-wide style settings plus one style per menu level, keyed by level number and created
 * only when first asked for.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Soltetix
{
    [Serializable]
    public class EasyMenuStyles : EasyMenuStyle, IEnumerable
    {
        public EasyMenuStyles() : base(-1)
        {
        }

        private Dictionary<int, EasyMenuStyle> _levelStyles = new Dictionary<int, EasyMenuStyle>();

        public string ArrowRightImageUrl;
        public string ArrowRightActiveImageUrl;
        public string ArrowLeftActiveImageUrl;
        public bool IsCustomWidth;

        /// <summary>
        /// Creates and caches a style on first request, so repeated calls for level 2 return the
        /// same object; any int, including negative, is accepted.
        /// </summary>
        public EasyMenuStyle GetStyle(int pLevel)
        {
            if (!_levelStyles.ContainsKey(pLevel))
                _levelStyles[pLevel] = new EasyMenuStyle(pLevel);
            return _levelStyles[pLevel];
        }

        /// <summary>
        /// Yields only the per-level styles created so far through GetStyle, not this object.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _levelStyles.Values.GetEnumerator();
        }
    }
}
