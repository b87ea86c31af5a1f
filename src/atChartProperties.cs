/*
 * Holds an editable chart title, described through component-model attributes for property-grid
 * editors, plus a per-instance random generator and integer list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalroRix
{
    public class atChartProperties
    {
        [Browsable(true)]
        [Description("Текст для отображения в верхней части графика")]
        [DisplayName("Название графика")]
        [Category("Основные")]
        [ReadOnly(false)]
        public string ChartTitle { get; set; }

        /// <summary>
        /// Created once per instance, so successive calls continue one sequence.
        /// </summary>
        public Random rnd = new Random();
        public List<Int32> used_rnd = new List<int>();

    }
}
