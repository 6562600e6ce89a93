/*
 * Splits time into consecutive slices within which none of the selected temporal values change, so
 * a caller can read one fixed value per argument for each slice. Each call to Next moves on to the
 * following slice, and GetSliceStart, GetSliceEnd and GetValue then describe that slice.
 * ResetToInterval may be called first to limit slicing to a range. The per-argument index array is
 * the shared state: Next and ResetToInterval move it, and GetValue reads it.
 */
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Engine.Local.Temporal {
  internal sealed class TemporalSlicer {

    /// <summary>
    /// Arguments may mix temporal and plain values; GetValue returns plain ones, and temporal ones
    /// masked out, unchanged.
    /// </summary>
    private readonly object[] m_Values;
    private readonly bool[] m_SliceMask;
    /// <summary>
    /// For each argument, the change point whose value holds in the current slice.
    /// </summary>
    private readonly int[] m_Indices;
    private ChangePointDate m_SliceStart;
    private ChangePointDate m_SliceEnd;
    private ChangePointDate m_LastDateToSlice;

    //Default m_SliceMask=null
    public TemporalSlicer(object[] Params)
      : this(Params, null) {

    }

    public TemporalSlicer(object[] Params, bool[] sliceMask) {
      this.m_Values = Params;
      this.m_SliceMask = sliceMask;
      this.m_Indices = new int[Params == null ? 0 : Params.Length];
      this.m_SliceStart = null;
      this.m_SliceEnd = null;
      this.m_LastDateToSlice = ChangePointDate.LATEST;
    }

    /// <summary>
    /// Leaves each index just before any change point at startDate, because the loop stops at the
    /// first following date that is not before startDate; Next then steps onto that point. With
    /// change points at 0, 10 and 20 and a start of 10, the index stays at 0, and the first Next
    /// moves it to 1, giving the slice from 10 to 20.
    /// </summary>
    public void ResetToInterval(ChangePointDate startDate, ChangePointDate endDate) {
      for (int i = 0; i < this.m_Values.Length; ++i) {
        if (m_Values[i] is TemporalValue
          && (m_SliceMask == null || m_SliceMask[i])) {
          TemporalValue temporalValue = (TemporalValue)m_Values[i];
          int tempInd = 0;
          while (tempInd + 1 < temporalValue.Size() && temporalValue.GetDate(tempInd + 1).Before(startDate))
          {
            tempInd++;
          }
          m_Indices[i] = tempInd;
        } else {
          m_Indices[i] = 0;
        }
      }
      this.m_SliceStart = startDate;
      // Clearing the end makes the next call begin at startDate instead of at a previous slice
      // end.
      this.m_SliceEnd = null;
      this.m_LastDateToSlice = endDate;
    }

    public bool Next() {
      // On a first call without ResetToInterval, slicing begins at the earliest date with every
      // index on the first change point.
      if (this.m_SliceStart == null) {
        for (int i = 0; i < this.m_Values.Length; ++i) {
          this.m_Indices[i] = 0;
        }
        this.m_SliceStart = ChangePointDate.EARLIEST;
      }
      if (this.m_SliceEnd != null) {
        this.m_SliceStart = this.m_SliceEnd;
      }
      if (!this.m_SliceStart.Before(this.m_LastDateToSlice)) {
        return false;
      }
      // The end is the soonest next change point of any sliced value, capped at the last date.
      // With change points {0,10} and {0,5,20} and a last date of 30, successive calls give slices
      // ending at 5, 10, 20 and 30, and the next call returns false.
      ChangePointDate newSliceEnd = this.m_LastDateToSlice;
      for (int i = 0; i < this.m_Values.Length; ++i) {
        if (m_Values[i] is TemporalValue) {
          if (m_SliceMask == null || m_SliceMask[i]) {
            TemporalValue temporalValue = (TemporalValue)m_Values[i];
            //advance to the next change point if it exists and is not after the current slice start
            if(  this.m_Indices[i]+ 1 < temporalValue.Size() && !temporalValue.GetDate(this.m_Indices[i] + 1).After(this.m_SliceStart)) {
              // One step is enough because the previous end was the soonest next change point, so
              // no value passes two change points within one slice.
              ++this.m_Indices[i];
            }
            ChangePointDate tempDate;
            // When a value is on its last change point, nothing of its own ends the slice before
            // the cap.
            if (this.m_Indices[i] + 1 == temporalValue.Size())
            { 
                tempDate = this.m_LastDateToSlice;
            } else { 
              tempDate = temporalValue.GetDate(this.m_Indices[i] + 1);
              if (tempDate.After(this.m_LastDateToSlice))
                {
                  tempDate = this.m_LastDateToSlice;
                }
              }
            if (tempDate.Before(newSliceEnd)) {
              newSliceEnd = tempDate;
            }
          }
        }
      }
      this.m_SliceEnd = newSliceEnd;
      return true;
    }
    
    public ChangePointDate GetSliceStart() {
      return this.m_SliceStart;
    }

    public ChangePointDate GetSliceEnd() {
      return this.m_SliceEnd;
    }

    /// <summary>
    /// Gives the current slice's value only after Next has run; before that, the indices hold their
    /// initial zero.
    /// </summary>
    public object GetValue(int index) {
      if (this.m_Values[index] is TemporalValue) {
        if (this.m_SliceMask == null || this.m_SliceMask[index]) {
          TemporalValue temporalValue = (TemporalValue)this.m_Values[index];
          return temporalValue.GetValue(this.m_Indices[index]);
        }
      }
      return this.m_Values[index];
    }

  } // class TemporalSlicer

}
