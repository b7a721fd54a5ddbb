/*
 * Turns the rows loaded through _LEAVE into transaction records for the current PERIOD, CYCLE and
 * EMPCODE. Process_LVTFR moves through the rows with a cursor and puts each row's code into
 * _CLEAVE_CODE. It calls Get_Leave_Day, then writes day or hour quantities to a table chosen by
 * the code: codes starting with % or & go to _P_DTRXLV (plus a _P_DTRXAW row), NPL to _P_DTRXND,
 * ABSENT to _P_DTRXAS and NPLHOUR to _P_DTRXNH. The branches share state through INDO_MAIN fields:
 * _CLEAVE_CODE and the _LV* quantities read after Get_Leave_Day, plus the organisation and
 * currency fields. Each write follows the same order: load or add, fill, save, clear, reload, then
 * UpdateDirectSys.
 */
using System;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Processes every row that LoadAllPayrollLV returns, one row per loop pass. It reads and
        /// overwrites the shared _CLEAVE_CODE, _LVDAY and _LVHOUR fields, so nothing else should
        /// depend on their values across this call. Any exception, including a null reference from
        /// the currency checks, comes out as a new plain Exception.
        /// </summary>
        public void Process_LVTFR()
        {
            // A single _LEAVE instance acts as the row cursor for the whole loop. It shares
            // CONNECTIONS and TRANSACTIONS with every transaction object created below, so all
            // writes go through the same connection and transaction objects.
            _LEAVE POLV = new _LEAVE(CONNECTIONS, TRANSACTIONS);

            try
            {
                // If the load returns false, no rows are touched and the method returns without
                // writing anything.
                if (POLV.LoadAllPayrollLV())
                {
                    // The index i is never read; rows are reached through POLV's cursor instead.
                    // Every path through the body calls POLV.MoveNext exactly once, so RowCount
                    // passes visit each row once. A path that skipped MoveNext would process the
                    // same row again on the next pass.
                    for (int i = 0; i < POLV.RowCount; i++)
                    {

                        // The code is trimmed and upper-cased before every comparison below, so "
                        // npl " matches "NPL". A null or empty CODE becomes "", which fails every
                        // named test and the prefix tests. Such a row still goes on to
                        // Get_Leave_Day if ALLOW_CODE is set.
                        if (!String.IsNullOrEmpty(POLV.CODE))
                            _CLEAVE_CODE = POLV.CODE.Trim().ToUpper();
                        else
                            _CLEAVE_CODE = "";

                        // This skip tests the CLEAVE_CODE member, not the _CLEAVE_CODE field set
                        // just above. It applies only when CUSTOMID is exactly "NONPLHOUR". Such a
                        // row is advanced with no call to Get_Leave_Day and no writes.
                        if (CUSTOMID == "NONPLHOUR" && CLEAVE_CODE == "NPLHOUR")
                        {
                            //skip process
                            POLV.MoveNext();                             
                        }
                        else
                        {
                            // A row goes on to Get_Leave_Day if any of these hold: its code is one
                            // of the five named codes, it has an ALLOW_CODE, or its normalised
                            // code starts with % or &. The Length checks guard Substring(0, 1)
                            // against the empty string. The steps below read _LVDAY, _LVHOUR and
                            // the _LVCDAY, _LVLDAY, _LVXDAY and _LVXODAY fields after this call
                            // returns.
                            if (_CLEAVE_CODE == "NPL" || _CLEAVE_CODE == "ANNU" || _CLEAVE_CODE == "SICK" || _CLEAVE_CODE == "NPLHOUR" || _CLEAVE_CODE == "ABSENT" || !String.IsNullOrEmpty(POLV.ALLOW_CODE) || (_CLEAVE_CODE.Length > 0 && _CLEAVE_CODE.Substring(0, 1) == "%") || (_CLEAVE_CODE.Length > 0 && _CLEAVE_CODE.Substring(0, 1) == "&"))
                                Get_Leave_Day();
                            else
                            {
                                // Rows with any other code are skipped here. The continue avoids
                                // the MoveNext at the end of the body, so the row still advances
                                // only once.
                                POLV.MoveNext();
                                continue;
                            }

                            // A row with a non-blank ALLOW_CODE is recorded under that allowance
                            // code instead of its own code. ALLOW_CODE is copied without trimming
                            // or upper-casing. From here on, the named-code branches compare the
                            // allowance code rather than the leave code.
                            if (!string.IsNullOrEmpty(POLV.ALLOW_CODE) && POLV.ALLOW_CODE.Trim() != "")
                            {
                                _CLEAVE_CODE = POLV.ALLOW_CODE;
                                // Allowance rows flip the sign of the quantities. For example, 2
                                // days and 4 hours become -2 and -4. Only _LVDAY and _LVHOUR are
                                // negated; the C, L, X and XO day fields keep their sign.
                                _LVDAY *= -1;
                                _LVHOUR *= -1;
                            }

                            // A row is skipped when both the day and hour totals are zero, even if
                            // the C, L, X or XO fields are non-zero. In that case no record is
                            // written for it.
                            if (_LVDAY == 0 && _LVHOUR == 0)
                            {
                                POLV.MoveNext();
                                continue;
                            }



                            // This prefix test reads the raw POLV.CODE, not the trimmed
                            // _CLEAVE_CODE. Matching rows write their DAY and HOUR into a
                            // _P_DTRXLV record keyed by _CLEAVE_CODE.
                            if (!string.IsNullOrEmpty(POLV.CODE) && POLV.CODE.Length > 0 && (POLV.CODE.Substring(0, 1) == "%" || POLV.CODE.Substring(0, 1) == "&"))
                            {
                                // Both objects are created fresh for each matching row, so no rows
                                // left over from an earlier pass affect the lookups below.
                                _P_DTRXLV POSLV = new _P_DTRXLV(CONNECTIONS, TRANSACTIONS);
                                _P_DTRXAW POA = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

                                // Finding an existing record for this period, cycle, employee,
                                // code and trial flag means the same record is updated. Otherwise
                                // AddNew starts a new one.
                                if (POSLV.LoadByKey(PERIOD, CYCLE, EMPCODE, _CLEAVE_CODE, this.TRIAL_RAN))
                                {
                                    POSLV.ID = POSLV.ID;
                                }
                                else
                                {
                                    POSLV.AddNew();
                                }

                                POSLV.PERIOD = PERIOD;
                                POSLV.CYCLE = CYCLE;
                                POSLV.EMPCODE = EMPCODE;
                                // NO is always -1 for these records, whereas the NPL, ABSENT and
                                // NPLHOUR records set it to 0.
                                POSLV.NO = -1;
                                POSLV.PAYCODE = _CLEAVE_CODE;
                                POSLV.SCURR_CODE = POSLV.SCURR_CODE;
                                POSLV.AMT_EE = POSLV.AMT_EE;
                                POSLV.AMT_ER = POSLV.AMT_ER;
                                POSLV.DEPARTMENT = DEPARTMENT;
                                POSLV.COSTCENTER = COSTCENTER;
                                POSLV.CATEGORY = CATEGORY;
                                POSLV.COMPANY = COMPANY;
                                POSLV.CPFREFERENCE = EMPLOYER_CPF_REF;
                                POSLV.CPFTYPE = POSLV.CPFTYPE;
                                POSLV.FCURR_CODE = FCURR_CODE;
                                POSLV.EXCHANGE_RATE = POSLV.EXCHANGE_RATE;
                                POSLV.FAMOUNT_EE = POSLV.FAMOUNT_EE;
                                POSLV.FAMOUNT_ER = POSLV.FAMOUNT_ER;
                                POSLV.RATE = POSLV.RATE;
                                POSLV.FREQUENCY = POSLV.FREQUENCY;
                                POSLV.FACTOR = POSLV.FACTOR;
                                POSLV.OT_TYPE = POSLV.OT_TYPE;
                                POSLV.DESCR = POSLV.DESCR;

                                // DAY and HOUR are replaced, not added to. So when two leave rows
                                // map to the same code and key, the saved record holds only the
                                // later row's values.
                                POSLV.DAY = _LVDAY;
                                POSLV.HOUR = _LVHOUR;
                                POSLV.HOURLYRATE = POSLV.HOURLYRATE;
                                POSLV.DAILYRATE = POSLV.DAILYRATE;
                                POSLV.HOURLYAMT = POSLV.HOURLYAMT;
                                POSLV.DAILYAMT = POSLV.DAILYAMT;
                                POSLV.CV_AMT_EE = POSLV.CV_AMT_EE;
                                POSLV.CV_AMT_ER = POSLV.CV_AMT_ER;

                                // TRIAL_RUN is stored as the string form of TRIAL_RAN, while the
                                // lookups pass TRIAL_RAN itself.
                                POSLV.TRIAL_RUN = TRIAL_RAN.ToString();
                                POSLV.BATCH_GROUP = BATCH_GROUP;

                                // This record is saved with the no-argument Save, unlike the
                                // Save(2) calls used for every other table here.
                                POSLV.Save();

                                // The existence check passes CLEAVE_CODE (not _CLEAVE_CODE) and no
                                // trial flag. Only when no match is found is a _P_DTRXAW record
                                // created. An existing one is left unchanged.
                                if (!POA.LoadByKey(PERIOD, CYCLE, EMPCODE, CLEAVE_CODE))
                                {
                                    POA.AddNew();
                                    POA.PAYCODE = _CLEAVE_CODE;
                                    POA.EMPCODE = EMPCODE;
                                    POA.PERIOD = PERIOD;
                                    POA.CYCLE = CYCLE;
                                    POA.AMT_EE = POA.AMT_EE;
                                    POA.RATE = POA.RATE;
                                    POA.DESCR = POA.DESCR;
                                    POA.NO = POA.NO;
                                    POA.FREQUENCY = POA.FREQUENCY;
                                    POA.COMPANY = COMPANY;
                                    POA.DEPARTMENT = DEPARTMENT;
                                    POA.EXCHANGE_RATE = POA.EXCHANGE_RATE;
                                    POA.CATEGORY = CATEGORY;
                                    POA.COSTCENTER = COSTCENTER;
                                    POA.FCURR_CODE = FCURR_CODE;
                                    POA.BATCH_GROUP = BATCH_GROUP;
                                    POA.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POA.CPFREFERENCE = EMPLOYER_CPF_REF;
                                    // The new record is saved with Save(2). Its own AMT_EE, RATE,
                                    // NO, FREQUENCY and EXCHANGE_RATE are kept as set on the
                                    // record, while the other fields are filled from INDO_MAIN.
                                    POA.Save(2);

                                    // Clearing the loaded rows before the reload means LoadByKey
                                    // fills an empty object, so ID below comes from the reloaded
                                    // row.
                                    if (POA.RowCount > 0)
                                        POA.ClearDataSet();

                                    // The reload uses _CLEAVE_CODE and TRIAL_RAN. UpdateDirectSys
                                    // is called only if that reload finds the row just saved, and
                                    // it receives the row's ID and FREQUENCY.
                                    if (POA.LoadByKey(PERIOD, CYCLE, EMPCODE, _CLEAVE_CODE, TRIAL_RAN))
                                    {
                                        int PTransID = POA.ID;
                                        POA.UpdateDirectSys(PTransID, POA.FREQUENCY);
                                    }
                                }
                            }
                            else if (_CLEAVE_CODE == "NPL")
                            {
                                // One _P_DTRXND object serves up to four writes, one for each
                                // non-zero day field. Each write after the first clears the object
                                // first so a lookup never mixes rows.
                                _P_DTRXND POND = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
                                // The C quantity goes to the "NPL Day-C" pay code. The object is
                                // new here, so no clear is needed before the lookup.
                                if (_LVCDAY != 0)
                                {
                                    if (POND.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-C", TRIAL_RAN))
                                        POND.ID = POND.ID;
                                    else
                                        POND.AddNew();

                                    // FREQUENCY adds to the stored value instead of replacing it,
                                    // so several NPL rows for the same employee in one run sum up.
                                    // For example, an existing 1.5 plus _LVCDAY 2 saves 3.5.
                                    POND.FREQUENCY += _LVCDAY;
                                    POND.PERIOD = PERIOD;
                                    POND.CYCLE = CYCLE;
                                    POND.EMPCODE = EMPCODE;
                                    POND.PAYCODE = "NPL Day-C";
                                    POND.AMT_EE = POND.AMT_EE;
                                    POND.RATE = POND.RATE;
                                    POND.DESCR = POND.DESCR;
                                    POND.NO = 0;
                                    POND.COMPANY = COMPANY;
                                    POND.DEPARTMENT = DEPARTMENT;
                                    POND.CATEGORY = CATEGORY;
                                    POND.COSTCENTER = COSTCENTER;
                                    POND.FCURR_CODE = FCURR_CODE;
                                    POND.BATCH_GROUP = BATCH_GROUP;
                                    POND.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POND.CPFREFERENCE = EMPLOYER_CPF_REF;

                                    // Trim is called on FCURR_CODE and LOCAL_CURR_CODE before any
                                    // null test, so both must be non-null here. Three cases
                                    // follow. Both non-blank and different, for example "USD" and
                                    // "SGD": the rate is NEXRATE_LOCAL. Both the same: the rate is
                                    // 1. Either blank after trimming: the rate is 1.
                                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                    {
                                        if (string.IsNullOrEmpty(FCURR_CODE))
                                            POND.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                            POND.EXCHANGE_RATE = 1; 
                                        else
                                            POND.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        POND.EXCHANGE_RATE = 1;
                                    }

                                    // The source currency is always the local currency code,
                                    // whatever FCURR_CODE holds.
                                    POND.SCURR_CODE = LOCAL_CURR_CODE;

                                    // Save(2) persists the filled record before the reload. The
                                    // reload finds the record only if this save stored it.
                                    POND.Save(2);

                                    // Clearing before the reload makes sure ID and FREQUENCY
                                    // passed to UpdateDirectSys come from the stored row, not the
                                    // in-memory one.
                                    if (POND.RowCount > 0)
                                        POND.ClearDataSet();

                                    // The lookup after saving uses the same key as the one before
                                    // it. UpdateDirectSys is skipped if nothing is found.
                                    if (POND.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-C", TRIAL_RAN))
                                    {
                                        int PTransID = POND.ID;
                                        POND.UpdateDirectSys(PTransID, POND.FREQUENCY);
                                    }
                                }

                                // The L quantity goes to "NPL Day-L". The object may still hold
                                // the Day-C row, so it is cleared first.
                                if (_LVLDAY != 0)
                                {
                                    if (POND != null && POND.RowCount > 0)
                                        POND.ClearDataSet();

                                    if (POND.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-L", TRIAL_RAN))
                                        POND.ID = POND.ID;
                                    else
                                        POND.AddNew();

                                    // As with Day-C, the L quantity is added to any frequency
                                    // already stored under "NPL Day-L" for this key.
                                    POND.FREQUENCY += _LVLDAY;
                                    POND.PERIOD = PERIOD;
                                    POND.CYCLE = CYCLE;
                                    POND.EMPCODE = EMPCODE;
                                    POND.PAYCODE = "NPL Day-L";
                                    POND.AMT_EE = POND.AMT_EE;
                                    POND.RATE = POND.RATE;
                                    POND.DESCR = POND.DESCR;
                                    POND.NO = 0;
                                    POND.COMPANY = COMPANY;
                                    POND.DEPARTMENT = DEPARTMENT;
                                    POND.CATEGORY = CATEGORY;
                                    POND.COSTCENTER = COSTCENTER;
                                    POND.FCURR_CODE = FCURR_CODE;
                                    POND.BATCH_GROUP = BATCH_GROUP;
                                    POND.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POND.CPFREFERENCE = EMPLOYER_CPF_REF;

                                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                    {
                                        if (string.IsNullOrEmpty(FCURR_CODE))
                                            POND.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                            POND.EXCHANGE_RATE = 1;
                                        else
                                            POND.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        POND.EXCHANGE_RATE = 1;
                                    }

                                    

                                    POND.SCURR_CODE = LOCAL_CURR_CODE;

                                    POND.Save(2);

                                    if (POND.RowCount > 0)
                                        POND.ClearDataSet();

                                    if (POND.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-L", TRIAL_RAN))
                                    {
                                        int PTransID = POND.ID;
                                        POND.UpdateDirectSys(PTransID, POND.FREQUENCY);
                                    }
                                }

                                // The X quantity goes to "NPL Day-N", with the same clear,
                                // load-or-add, save, reload and update steps.
                                if (_LVXDAY != 0)
                                {
                                    if (POND != null && POND.RowCount > 0)
                                        POND.ClearDataSet();

                                    if (POND.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-N", TRIAL_RAN))
                                        POND.ID = POND.ID;
                                    else
                                        POND.AddNew();

                                    POND.EMPCODE = EMPCODE;
                                    POND.CYCLE = CYCLE;
                                    POND.PERIOD = PERIOD;
                                    POND.PAYCODE = "NPL Day-N";
                                    // Here FREQUENCY is added after the key fields are set, not
                                    // before. The result is the same, because the addition reads
                                    // only the loaded or new record.
                                    POND.FREQUENCY += _LVXDAY;
                                    POND.AMT_EE = POND.AMT_EE;
                                    POND.RATE = POND.RATE;
                                    POND.DESCR = POND.DESCR;
                                    POND.NO = 0;
                                    POND.COMPANY = COMPANY;
                                    POND.DEPARTMENT = DEPARTMENT;
                                    POND.CATEGORY = CATEGORY;
                                    POND.COSTCENTER = COSTCENTER;
                                    POND.FCURR_CODE = FCURR_CODE;
                                    POND.BATCH_GROUP = BATCH_GROUP;
                                    POND.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POND.CPFREFERENCE = EMPLOYER_CPF_REF;

                                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                    {

                                        if (string.IsNullOrEmpty(FCURR_CODE))
                                            POND.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                            POND.EXCHANGE_RATE = 1;
                                        else
                                            POND.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        POND.EXCHANGE_RATE = 1;
                                    }

                                   

                                    POND.SCURR_CODE = LOCAL_CURR_CODE;

                                    POND.Save(2);

                                    if (POND.RowCount > 0)
                                        POND.ClearDataSet();

                                    if (POND.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-N", TRIAL_RAN))
                                    {
                                        int PTransID = POND.ID;
                                        POND.UpdateDirectSys(PTransID, POND.FREQUENCY);
                                    }
                                }

                                // The XO quantity is written under "NPL Day-L", the same pay code
                                // used for _LVLDAY. When both are non-zero, one record receives
                                // both additions. For example, L 1 and XO 0.5 raise its frequency
                                // by 1.5 in total.
                                if (_LVXODAY != 0)
                                {
                                    if (POND != null && POND.RowCount > 0)
                                        POND.ClearDataSet();

                                    if (POND.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-L", TRIAL_RAN))
                                        POND.ID = POND.ID;
                                    else
                                        POND.AddNew();

                                    POND.EMPCODE = EMPCODE;
                                    POND.CYCLE = CYCLE;
                                    POND.PERIOD = PERIOD;
                                    POND.PAYCODE = "NPL Day-L";
                                    // This adds onto the Day-L frequency, including any amount the
                                    // _LVLDAY block just saved, since that block's record is
                                    // reloaded here.
                                    POND.FREQUENCY += _LVXODAY;
                                    POND.AMT_EE = POND.AMT_EE;
                                    POND.RATE = POND.RATE;
                                    POND.DESCR = POND.DESCR;
                                    POND.NO = 0;
                                    POND.COMPANY = COMPANY;
                                    POND.DEPARTMENT = DEPARTMENT;
                                    POND.CATEGORY = CATEGORY;
                                    POND.COSTCENTER = COSTCENTER;
                                    POND.FCURR_CODE = FCURR_CODE;
                                    POND.BATCH_GROUP = BATCH_GROUP;
                                    POND.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POND.CPFREFERENCE = EMPLOYER_CPF_REF;

                                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                    {
                                        if (string.IsNullOrEmpty(FCURR_CODE))
                                            POND.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                            POND.EXCHANGE_RATE = 1;
                                        else
                                            POND.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        POND.EXCHANGE_RATE = 1;
                                    }

                                    POND.SCURR_CODE = LOCAL_CURR_CODE;

                                    POND.Save(2);

                                    if (POND.RowCount > 0)
                                        POND.ClearDataSet();

                                    if (POND.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-L", TRIAL_RAN))
                                    {
                                        int PTransID = POND.ID;
                                        POND.UpdateDirectSys(PTransID, POND.FREQUENCY);
                                    }
                                }
                            }
                            else if (_CLEAVE_CODE == "ANNU")
                            { }
                            else if (_CLEAVE_CODE == "SICK")
                            { }
                            else if (_CLEAVE_CODE == "ABSENT")
                            {
                                // ABSENT uses _P_DTRXAS with pay codes Absent-C, Absent-L,
                                // Absent-N and Absent-O, one for each non-zero day field. Unlike
                                // NPL, the XO quantity gets its own pay code here.
                                _P_DTRXAS POABS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                                if (_LVCDAY != 0)
                                {
                                    // This first lookup passes no TRIAL_RAN, while the reload
                                    // after saving and the later Absent lookups do. So the match
                                    // found here can differ from the row reloaded below.
                                    if (POABS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-C"))
                                        POABS.ID = POABS.ID;
                                    else
                                        POABS.AddNew();

                                    // The C quantity is added to any existing Absent-C frequency,
                                    // following the same summing rule as the NPL records.
                                    POABS.FREQUENCY += _LVCDAY;
                                    POABS.PERIOD = PERIOD;
                                    POABS.CYCLE = CYCLE;
                                    POABS.EMPCODE = EMPCODE;
                                    POABS.PAYCODE = "Absent-C";
                                    POABS.AMT_EE = POABS.AMT_EE;
                                    POABS.RATE = POABS.RATE;
                                    POABS.DESCR = POABS.DESCR;
                                    POABS.NO = 0;
                                    POABS.COMPANY = COMPANY;
                                    POABS.DEPARTMENT = DEPARTMENT;
                                    POABS.CATEGORY = CATEGORY;
                                    POABS.COSTCENTER = COSTCENTER;
                                    POABS.FCURR_CODE = FCURR_CODE;
                                    POABS.BATCH_GROUP = BATCH_GROUP;
                                    POABS.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POABS.CPFREFERENCE = EMPLOYER_CPF_REF;

                                    // The exchange rate follows the same three cases as the NPL
                                    // records: both codes non-blank and different gives
                                    // NEXRATE_LOCAL, and anything else gives 1.
                                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                    {
                                        if (string.IsNullOrEmpty(FCURR_CODE))
                                            POABS.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim()) 
                                            POABS.EXCHANGE_RATE = 1;
                                        else
                                            POABS.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        POABS.EXCHANGE_RATE = 1;
                                    }

                                    POABS.SCURR_CODE = LOCAL_CURR_CODE;

                                    POABS.Save(2);

                                    if (POABS.RowCount > 0)
                                        POABS.ClearDataSet();

                                    if (POABS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-C", TRIAL_RAN))
                                    {
                                        int PTransID = POABS.ID;
                                        POABS.UpdateDirectSys(PTransID, POABS.FREQUENCY);
                                    }
                                }

                                // The L quantity goes to "Absent-L". The object is cleared first,
                                // because it may still hold the Absent-C row.
                                if (_LVLDAY != 0)
                                {
                                    if (POABS != null && POABS.RowCount > 0)
                                        POABS.ClearDataSet();

                                    if (POABS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-L", TRIAL_RAN))
                                        POABS.ID = POABS.ID;
                                    else
                                        POABS.AddNew();

                                    POABS.FREQUENCY += _LVLDAY;
                                    POABS.PERIOD = PERIOD;
                                    POABS.CYCLE = CYCLE;
                                    POABS.EMPCODE = EMPCODE;
                                    POABS.PAYCODE = "Absent-L";
                                    POABS.AMT_EE = POABS.AMT_EE;
                                    POABS.RATE = POABS.RATE;
                                    POABS.DESCR = POABS.DESCR;
                                    POABS.NO = 0;
                                    POABS.COMPANY = COMPANY;
                                    POABS.DEPARTMENT = DEPARTMENT;
                                    POABS.CATEGORY = CATEGORY;
                                    POABS.COSTCENTER = COSTCENTER;
                                    POABS.FCURR_CODE = FCURR_CODE;
                                    POABS.BATCH_GROUP = BATCH_GROUP;
                                    POABS.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POABS.CPFREFERENCE = EMPLOYER_CPF_REF;

                                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                    {
                                        if (string.IsNullOrEmpty(FCURR_CODE))
                                            POABS.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                            POABS.EXCHANGE_RATE = 1;
                                        else
                                            POABS.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        POABS.EXCHANGE_RATE = 1;
                                    }

                                   

                                    POABS.SCURR_CODE = LOCAL_CURR_CODE;

                                    POABS.Save(2);

                                    if (POABS.RowCount > 0)
                                        POABS.ClearDataSet();

                                    if (POABS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-L", TRIAL_RAN))
                                    {
                                        int PTransID = POABS.ID;
                                        POABS.UpdateDirectSys(PTransID, POABS.FREQUENCY);
                                    }
                                }

                                // The X quantity goes to "Absent-N" after clearing any earlier row
                                // from the object.
                                if (_LVXDAY != 0)
                                {
                                    if (POABS != null && POABS.RowCount > 0)
                                        POABS.ClearDataSet();

                                    if (POABS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-N", TRIAL_RAN))
                                        POABS.ID = POABS.ID;
                                    else
                                        POABS.AddNew();

                                    POABS.EMPCODE = EMPCODE;
                                    POABS.CYCLE = CYCLE;
                                    POABS.PERIOD = PERIOD;
                                    POABS.PAYCODE = "Absent-N";
                                    POABS.FREQUENCY += _LVXDAY;
                                    POABS.AMT_EE = POABS.AMT_EE;
                                    POABS.RATE = POABS.RATE;
                                    POABS.DESCR = POABS.DESCR;
                                    POABS.NO = 0;
                                    POABS.COMPANY = COMPANY;
                                    POABS.DEPARTMENT = DEPARTMENT;
                                    POABS.CATEGORY = CATEGORY;
                                    POABS.COSTCENTER = COSTCENTER;
                                    POABS.FCURR_CODE = FCURR_CODE;
                                    POABS.BATCH_GROUP = BATCH_GROUP;
                                    POABS.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POABS.CPFREFERENCE = EMPLOYER_CPF_REF;

                                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                    {
                                        if (string.IsNullOrEmpty(FCURR_CODE))
                                            POABS.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                            POABS.EXCHANGE_RATE = 1;
                                        else
                                            POABS.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        POABS.EXCHANGE_RATE = 1;
                                    }

                                    POABS.SCURR_CODE = LOCAL_CURR_CODE;

                                    POABS.Save(2);

                                    if (POABS.RowCount > 0)
                                        POABS.ClearDataSet();

                                    if (POABS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-N", TRIAL_RAN))
                                    {
                                        int PTransID = POABS.ID;
                                        POABS.UpdateDirectSys(PTransID, POABS.FREQUENCY);
                                    }
                                }

                                // The XO quantity goes to "Absent-O". This pay code is used only
                                // in this block.
                                if (_LVXODAY != 0)
                                {
                                    if (POABS != null && POABS.RowCount > 0)
                                        POABS.ClearDataSet();

                                    if (POABS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-O", TRIAL_RAN))
                                        POABS.ID = POABS.ID;
                                    else
                                        POABS.AddNew();

                                    POABS.EMPCODE = EMPCODE;
                                    POABS.CYCLE = CYCLE;
                                    POABS.PERIOD = PERIOD;
                                    POABS.PAYCODE = "Absent-O";
                                    POABS.FREQUENCY += _LVXODAY;
                                    POABS.AMT_EE = POABS.AMT_EE;
                                    POABS.RATE = POABS.RATE;
                                    POABS.DESCR = POABS.DESCR;
                                    // Unlike the other Absent records, NO is kept as loaded or as
                                    // AddNew leaves it, rather than set to 0.
                                    POABS.NO = POABS.NO;
                                    POABS.COMPANY = COMPANY;
                                    POABS.DEPARTMENT = DEPARTMENT;
                                    POABS.CATEGORY = CATEGORY;
                                    POABS.COSTCENTER = COSTCENTER;
                                    POABS.FCURR_CODE = FCURR_CODE;
                                    POABS.BATCH_GROUP = BATCH_GROUP;
                                    POABS.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POABS.CPFREFERENCE = EMPLOYER_CPF_REF;

                                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                    {
                                        if (string.IsNullOrEmpty(FCURR_CODE))
                                            POABS.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                            POABS.EXCHANGE_RATE = 1;
                                        else
                                            POABS.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        POABS.EXCHANGE_RATE = 1;
                                    }

                                  

                                    POABS.SCURR_CODE = LOCAL_CURR_CODE;

                                    POABS.Save(2);

                                    if (POABS.RowCount > 0)
                                        POABS.ClearDataSet();

                                    if (POABS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-O", TRIAL_RAN))
                                    {
                                        int PTransID = POABS.ID;
                                        POABS.UpdateDirectSys(PTransID, POABS.FREQUENCY);
                                    }
                                }
                            }
                            else if (_CLEAVE_CODE == "NPLHOUR")
                            {
                                // NPLHOUR writes at most two _P_DTRXNH records. "NPL Hr-C" takes
                                // _LVCDAY and "NPL Hr-L" takes _LVLDAY. _LVXDAY and _LVXODAY are
                                // not used for this code.
                                _P_DTRXNH POH = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
                                if (_LVCDAY != 0)
                                {
                                    // The object is new at this point, so the null and row-count
                                    // guard finds nothing to clear.
                                    if (POH != null && POH.RowCount > 0)
                                        POH.ClearDataSet();

                                    if (POH.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-C", TRIAL_RAN))
                                        POH.ID = POH.ID;
                                    else
                                        POH.AddNew();

                                    // Even under an hour pay code, the added frequency is the C
                                    // day field, not _LVHOUR.
                                    POH.FREQUENCY += _LVCDAY;
                                    POH.PERIOD = PERIOD;
                                    POH.CYCLE = CYCLE;
                                    POH.EMPCODE = EMPCODE;
                                    POH.PAYCODE = "NPL Hr-C";
                                    POH.AMT_EE = POH.AMT_EE;
                                    POH.RATE = POH.RATE;
                                    POH.DESCR = POH.DESCR;
                                    POH.NO = 0;
                                    POH.COMPANY = COMPANY;
                                    POH.DEPARTMENT = DEPARTMENT;
                                    POH.CATEGORY = CATEGORY;
                                    POH.COSTCENTER = COSTCENTER;
                                    POH.FCURR_CODE = FCURR_CODE;
                                    POH.BATCH_GROUP = BATCH_GROUP;
                                    POH.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POH.CPFREFERENCE = EMPLOYER_CPF_REF;

                                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                    {
                                        if (string.IsNullOrEmpty(FCURR_CODE))
                                            POH.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                            POH.EXCHANGE_RATE = 1;
                                        else
                                            POH.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        POH.EXCHANGE_RATE = 1;
                                    }

                                  

                                    POH.SCURR_CODE = LOCAL_CURR_CODE;

                                    POH.Save(2);

                                    if (POH.RowCount > 0)
                                        POH.ClearDataSet();

                                    if (POH.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-C", TRIAL_RAN))
                                    {
                                        int PTransID = POH.ID;
                                        POH.UpdateDirectSys(PTransID, POH.FREQUENCY);
                                    }
                                }

                                // The L day field is added to any stored "NPL Hr-L" frequency
                                // after the Hr-C row is cleared from the object.
                                if (_LVLDAY != 0)
                                {
                                    if (POH != null && POH.RowCount > 0)
                                        POH.ClearDataSet();

                                    if (POH.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-L", TRIAL_RAN))
                                        POH.ID = POH.ID;
                                    else
                                        POH.AddNew();

                                    POH.FREQUENCY += _LVLDAY;
                                    POH.PERIOD = PERIOD;
                                    POH.CYCLE = CYCLE;
                                    POH.EMPCODE = EMPCODE;
                                    POH.PAYCODE = "NPL Hr-L";
                                    POH.AMT_EE = POH.AMT_EE;
                                    POH.RATE = POH.RATE;
                                    POH.DESCR = POH.DESCR;
                                    POH.NO = 0;
                                    POH.COMPANY = COMPANY;
                                    POH.DEPARTMENT = DEPARTMENT;
                                    POH.CATEGORY = CATEGORY;
                                    POH.COSTCENTER = COSTCENTER;
                                    POH.FCURR_CODE = FCURR_CODE;
                                    POH.BATCH_GROUP = BATCH_GROUP;
                                    POH.TRIAL_RUN = TRIAL_RAN.ToString();
                                    POH.CPFREFERENCE = EMPLOYER_CPF_REF;

                                    if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                                    {
                                        if (string.IsNullOrEmpty(FCURR_CODE))
                                            POH.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                                            POH.EXCHANGE_RATE = 1;
                                        else
                                            POH.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        POH.EXCHANGE_RATE = 1;
                                    }

                                    POH.SCURR_CODE = LOCAL_CURR_CODE;

                                    POH.Save(2);

                                    if (POH.RowCount > 0)
                                        POH.ClearDataSet();

                                    if (POH.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-L", TRIAL_RAN))
                                    {
                                        int PTransID = POH.ID;
                                        POH.UpdateDirectSys(PTransID, POH.FREQUENCY);
                                    }
                                }
                            }
                            // This is the single cursor advance for every row that gets past the
                            // zero check. It includes ANNU, SICK and codes that match no branch.
                            POLV.MoveNext();
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Only the message is carried into the new Exception. Callers see a plain
                // Exception without the original type, stack trace or inner exception.
                throw new Exception(Ex.Message);
            }
        }  
    }
}
