namespace IEpayroll.Models
{
    /// <summary>
    /// Counts for Part 1 of the labour market survey, laid out section, then residency group (sg,
    /// pr, fr), then column 1 to 4.
    /// </summary>
    public class LMSFormat1Part1
    {
        // EMPLOYEES IN SERVICE (SG)
        public int a_sg_col_val1 { get; set; }
        public int a_sg_col_val2 { get; set; }
        public int a_sg_col_val3 { get; set; }
        public int a_sg_col_val4 { get; set; }

        // EMPLOYEES IN SERVICE (PR)
        public int a_pr_col_val1 { get; set; }
        public int a_pr_col_val2 { get; set; }
        public int a_pr_col_val3 { get; set; }
        public int a_pr_col_val4 { get; set; }

        // EMPLOYEES IN SERVICE (FR)
        public int a_fr_col_val1 { get; set; }
        public int a_fr_col_val2 { get; set; }
        public int a_fr_col_val3 { get; set; }
        public int a_fr_col_val4 { get; set; }

        #region B. WHO JOINED

        //B. WHO JOINED (SG)
        public int b_sg_col_val1 { get; set; }
        public int b_sg_col_val2 { get; set; }
        public int b_sg_col_val3 { get; set; }
        public int b_sg_col_val4 { get; set; }

        //B. WHO JOINED (PR)
        public int b_pr_col_val1 { get; set; }
        public int b_pr_col_val2 { get; set; }
        public int b_pr_col_val3 { get; set; }
        public int b_pr_col_val4 { get; set; }

        //B. WHO JOINED (FR)
        public int b_fr_col_val1 { get; set; }
        public int b_fr_col_val2 { get; set; }
        public int b_fr_col_val3 { get; set; }
        public int b_fr_col_val4 { get; set; }

        #endregion

        #region C. WHO LEFT

        //C. WHO LEFT (SG)
        public int c_sg_col_val1 { get; set; }
        public int c_sg_col_val2 { get; set; }
        public int c_sg_col_val3 { get; set; }
        public int c_sg_col_val4 { get; set; }

        //C. WHO LEFT (PR)
        public int c_pr_col_val1 { get; set; }
        public int c_pr_col_val2 { get; set; }
        public int c_pr_col_val3 { get; set; }
        public int c_pr_col_val4 { get; set; }

        //C. WHO LEFT (FR)
        public int c_fr_col_val1 { get; set; }
        public int c_fr_col_val2 { get; set; }
        public int c_fr_col_val3 { get; set; }
        public int c_fr_col_val4 { get; set; }

        #endregion

        #region C1. REASON FOR LEAVING

        //C1. REASON FOR LEAVING (SG)
        public int c1_sg_col_val1 { get; set; }
        public int c1_sg_col_val2 { get; set; }
        public int c1_sg_col_val3 { get; set; }
        public int c1_sg_col_val4 { get; set; }

        //C1. REASON FOR LEAVING (PR)
        public int c1_pr_col_val1 { get; set; }
        public int c1_pr_col_val2 { get; set; }
        public int c1_pr_col_val3 { get; set; }
        public int c1_pr_col_val4 { get; set; }

        //C1. REASON FOR LEAVING (FR)
        public int c1_fr_col_val1 { get; set; }
        public int c1_fr_col_val2 { get; set; }
        public int c1_fr_col_val3 { get; set; }
        public int c1_fr_col_val4 { get; set; }

        #endregion

        #region C2. MORE ABOUT RESIGNATION OR RETIREMENT
        //C2. MORE ABOUT RESIGNATION OR RETIREMENT (SG)
        public int c2_sg_col_val1 { get; set; }
        public int c2_sg_col_val2 { get; set; }
        public int c2_sg_col_val3 { get; set; }
        public int c2_sg_col_val4 { get; set; }

        //C2. MORE ABOUT RESIGNATION OR RETIREMENT (PR)
        public int c2_pr_col_val1 { get; set; }
        public int c2_pr_col_val2 { get; set; }
        public int c2_pr_col_val3 { get; set; }
        public int c2_pr_col_val4 { get; set; }

        //C2. MORE ABOUT RESIGNATION OR RETIREMENT (FR)
        public int c2_fr_col_val1 { get; set; }
        public int c2_fr_col_val2 { get; set; }
        public int c2_fr_col_val3 { get; set; }
        public int c2_fr_col_val4 { get; set; }
        #endregion

        #region C3. PLANNING FOR RETIREMENT OR RESIGNATION
        //C3. PLANNING FOR RETIREMENT OR RESIGNATION (SG)
        public int c3_sg_col_val1 { get; set; }
        public int c3_sg_col_val2 { get; set; }
        public int c3_sg_col_val3 { get; set; }
        public int c3_sg_col_val4 { get; set; }

        //C3. PLANNING FOR RETIREMENT OR RESIGNATION (PR)
        public int c3_pr_col_val1 { get; set; }
        public int c3_pr_col_val2 { get; set; }
        public int c3_pr_col_val3 { get; set; }
        public int c3_pr_col_val4 { get; set; }

        //C3. PLANNING FOR RETIREMENT OR RESIGNATION (FR)
        public int c3_fr_col_val1 { get; set; }
        public int c3_fr_col_val2 { get; set; }
        public int c3_fr_col_val3 { get; set; }
        public int c3_fr_col_val4 { get; set; }
        #endregion

        #region C4. AFTER RESIGNATION OR RETIREMENT
        //C4. AFTER RESIGNATION OR RETIREMENT (SG)
        public int c4_sg_col_val1 { get; set; }
        public int c4_sg_col_val2 { get; set; }
        public int c4_sg_col_val3 { get; set; }
        public int c4_sg_col_val4 { get; set; }

        //C4. AFTER RESIGNATION OR RETIREMENT (PR)
        public int c4_pr_col_val1 { get; set; }
        public int c4_pr_col_val2 { get; set; }
        public int c4_pr_col_val3 { get; set; }
        public int c4_pr_col_val4 { get; set; }

        //C4. AFTER RESIGNATION OR RETIREMENT (FR)
        public int c4_fr_col_val1 { get; set; }
        public int c4_fr_col_val2 { get; set; }
        public int c4_fr_col_val3 { get; set; }
        public int c4_fr_col_val4 { get; set; }
        #endregion
        
        #region C5. SKILL DEMAND
        //C5. SKILL DEMAND (SG)
        public int c5_sg_col_val1 { get; set; }
        public int c5_sg_col_val2 { get; set; }
        public int c5_sg_col_val3 { get; set; }
        public int c5_sg_col_val4 { get; set; }

        //C5. SKILL DEMAND (PR)
        public int c5_pr_col_val1 { get; set; }
        public int c5_pr_col_val2 { get; set; }
        public int c5_pr_col_val3 { get; set; }
        public int c5_pr_col_val4 { get; set; }

        //C5. SKILL DEMAND (FR)
        public int c5_fr_col_val1 { get; set; }
        public int c5_fr_col_val2 { get; set; }
        public int c5_fr_col_val3 { get; set; }
        public int c5_fr_col_val4 { get; set; }
        #endregion

        #region C6. DEMAND DURATION
        //C6. DEMAND DURATION (SG)
        public int c6_sg_col_val1 { get; set; }
        public int c6_sg_col_val2 { get; set; }
        public int c6_sg_col_val3 { get; set; }
        public int c6_sg_col_val4 { get; set; }

        //C6. DEMAND DURATION (PR)
        public int c6_pr_col_val1 { get; set; }
        public int c6_pr_col_val2 { get; set; }
        public int c6_pr_col_val3 { get; set; }
        public int c6_pr_col_val4 { get; set; }

        //C6. DEMAND DURATION (FR)
        public int c6_fr_col_val1 { get; set; }
        public int c6_fr_col_val2 { get; set; }
        public int c6_fr_col_val3 { get; set; }
        public int c6_fr_col_val4 { get; set; }
        #endregion
      
        #region C7. LEVEL OF DIFFICULTY
        //C7. LEVEL OF DIFFICULTY (SG)
        public int c7_sg_col_val1 { get; set; }
        public int c7_sg_col_val2 { get; set; }
        public int c7_sg_col_val3 { get; set; }
        public int c7_sg_col_val4 { get; set; }

        //C7. LEVEL OF DIFFICULTY (PR)
        public int c7_pr_col_val1 { get; set; }
        public int c7_pr_col_val2 { get; set; }
        public int c7_pr_col_val3 { get; set; }
        public int c7_pr_col_val4 { get; set; }

        //C7. LEVEL OF DIFFICULTY (FR)
        public int c7_fr_col_val1 { get; set; }
        public int c7_fr_col_val2 { get; set; }
        public int c7_fr_col_val3 { get; set; }
        public int c7_fr_col_val4 { get; set; }
        #endregion
        
        #region C8. LOCATION
        //C8. LOCATION (SG)
        public int c8_sg_col_val1 { get; set; }
        public int c8_sg_col_val2 { get; set; }
        public int c8_sg_col_val3 { get; set; }
        public int c8_sg_col_val4 { get; set; }

        //C8. LOCATION (PR)
        public int c8_pr_col_val1 { get; set; }
        public int c8_pr_col_val2 { get; set; }
        public int c8_pr_col_val3 { get; set; }
        public int c8_pr_col_val4 { get; set; }

        //C8. LOCATION (FR)
        public int c8_fr_col_val1 { get; set; }
        public int c8_fr_col_val2 { get; set; }
        public int c8_fr_col_val3 { get; set; }
        public int c8_fr_col_val4 { get; set; }
        #endregion

        #region C9. ACTIONS OR UNDERTAKINGS TAKEN
        //C9. ACTIONS OR UNDERTAKINGS TAKEN (SG)
        public int c9_sg_col_val1 { get; set; }
        public int c9_sg_col_val2 { get; set; }
        public int c9_sg_col_val3 { get; set; }
        public int c9_sg_col_val4 { get; set; }

        //C9. ACTIONS OR UNDERTAKINGS TAKEN (PR)
        public int c9_pr_col_val1 { get; set; }
        public int c9_pr_col_val2 { get; set; }
        public int c9_pr_col_val3 { get; set; }
        public int c9_pr_col_val4 { get; set; }

        //C9. ACTIONS OR UNDERTAKINGS TAKEN (FR)
        public int c9_fr_col_val1 { get; set; }
        public int c9_fr_col_val2 { get; set; }
        public int c9_fr_col_val3 { get; set; }
        public int c9_fr_col_val4 { get; set; }
        #endregion
        
        #region C10. REASON FOR FILLING VACANCY
        //C10. REASON FOR FILLING VACANCY (SG)
        public int c10_sg_col_val1 { get; set; }
        public int c10_sg_col_val2 { get; set; }
        public int c10_sg_col_val3 { get; set; }
        public int c10_sg_col_val4 { get; set; }

        //C10. REASON FOR FILLING VACANCY (PR)
        public int c10_pr_col_val1 { get; set; }
        public int c10_pr_col_val2 { get; set; }
        public int c10_pr_col_val3 { get; set; }
        public int c10_pr_col_val4 { get; set; }

        //C10. REASON FOR FILLING VACANCY (FR)
        public int c10_fr_col_val1 { get; set; }
        public int c10_fr_col_val2 { get; set; }
        public int c10_fr_col_val3 { get; set; }
        public int c10_fr_col_val4 { get; set; }
        #endregion

        /// <summary>
        /// Error texts travel with the counts so a failed mapping can be reported without losing
        /// the figures already worked out.
        /// </summary>
        public string errorMsgOcu { get; set; }
        public string errorMsgNoTerMapping { get; set; }
        public string errorMsgNoTerCode { get; set; }
    }
}
