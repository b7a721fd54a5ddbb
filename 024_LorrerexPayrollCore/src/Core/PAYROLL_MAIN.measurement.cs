/*
 * Process_LVTFR turns the leave rows loaded by _LEAVE.LoadAllPayrollLV into payroll transaction
 * rows for the employee, period and cycle held in PAYROLL_MAIN's fields. It first drops rows that
 * must not post, then calls Get_Leave_Day(false) and reads the day and hour fields it leaves
 * behind. It then routes the row by code: codes beginning with % or & go to _P_DTRXLV and
 * _P_DTRXAW, NPL and NPLHOUR to _P_DTRXND and _P_DTRXNH, ABSENT to _P_DTRXAS, and ANNU and SICK to
 * Com.UpdateWages. Most buckets follow the same steps: load by key or AddNew, set fields, save,
 * clear, reload, then UpdateDirectSys.
 */
using System;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollScript;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
	{
		/// <summary>
		/// Reads only class state (PERIOD, CYCLE, EMPCODE, TRIAL_RAN, BATCH_GROUP, the currency
		/// codes, the organisation fields and the leave-day fields), so the caller must set the
		/// current employee's context before calling it. Nothing is returned; all effects are
		/// database writes through the row objects.
		/// </summary>
		public void Process_LVTFR()
		{
			// The leave reader is built on the class's shared CONNECTIONS and TRANSACTIONS, the
			// same pair every row object below receives.
			_LEAVE LVRS = new _LEAVE(CONNECTIONS, TRANSACTIONS);
			_PPARA_PR T = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
			try
			{

				// If LoadAllPayrollLV returns false, the method posts nothing and returns
				// normally.
				if (LVRS.LoadAllPayrollLV())
				{
					// The loop runs RowCount times while LVRS.MoveNext moves the cursor, so every
					// path through the body must call MoveNext exactly once to keep the counter
					// and the current row in step.
					for (int I = 0; I < LVRS.RowCount; I++)
					{
                        // Normalises the code by trimming it and making it upper case, so " npl "
                        // becomes "NPL". A null or empty code becomes "", which the filter below
                        // then drops unless an allowance code is present.
                        if (!string.IsNullOrEmpty(LVRS.CODE))
                            _CLEAVE_CODE = LVRS.CODE.Trim().ToUpper();
                       
                        else
                            _CLEAVE_CODE = "";

                        // With CUSTOMID "NONPLHOUR", rows whose CLEAVE_CODE reads "NPLHOUR" are
                        // skipped before Get_Leave_Day runs, so they post nothing.
                        if (CUSTOMID == "NONPLHOUR" && CLEAVE_CODE == "NPLHOUR")
                        {
                            LVRS.MoveNext();
                            continue;
                        }

                        // For one hard-coded CUSTOMIZE_COMPANY value, the five listed
                        // EmploymentType values and cycle "E" or "M", ANNU and SICK rows are
                        // skipped outright. Get_Leave_Day is not called for them, so no wages
                        // update is made.
                        if (CUSTOMIZE_COMPANY == "LORREVEX" && (EmploymentType == "HRRT" || EmploymentType == "HRCO" || EmploymentType == "HRNC" || EmploymentType == "HRFM" || EmploymentType == "HRGE") && (CYCLE == "E" || CYCLE == "M") && (_CLEAVE_CODE == "ANNU" || _CLEAVE_CODE == "SICK"))
                        {
                            LVRS.MoveNext();
                            continue;
                        }

                        // Keeps a row only if its code is NPL, ANNU, SICK, NPLHOUR or ABSENT, if
                        // ALLOW_CODE is not blank, or if the code begins with % or &. For example,
                        // "XYZ" with a blank ALLOW_CODE is skipped, "%XYZ" is kept, and an empty
                        // code is skipped because the Length check short-circuits before
                        // Substring.
                        if (_CLEAVE_CODE != "NPL" && _CLEAVE_CODE != "ANNU" && _CLEAVE_CODE != "SICK" && _CLEAVE_CODE != "NPLHOUR" && _CLEAVE_CODE != "ABSENT" && String.IsNullOrEmpty(LVRS.ALLOW_CODE.Trim()) && (_CLEAVE_CODE.Length == 0 || (_CLEAVE_CODE.Substring(0, 1) != "%" && _CLEAVE_CODE.Substring(0, 1) != "&")))
                        {
							LVRS.MoveNext();
							continue;
						}

						// When CUSTOMIZE_COMPANY is "HIP", NPL and ABSENT rows still run
						// Get_Leave_Day(false). The day and hour are then zeroed and the row is
						// skipped, so nothing is posted for it.
						if ((_CLEAVE_CODE == "NPL" || _CLEAVE_CODE == "ABSENT") && CUSTOMIZE_COMPANY == "HIP")
						{
							Get_Leave_Day(false);
							_LVDAY = 0;
							_LVHOUR = 0;
							LVRS.MoveNext();
							continue;
						}
						// Every row that gets this far runs this call. The branches below read the
						// fields it leaves: _LVDAY and _LVHOUR, plus the split fields _LVCDAY,
						// _LVLDAY, _LVXDAY, _LVXODAY, _LVCHOUR and _LVLHOUR.
						Get_Leave_Day(false);

                        // A non-blank allowance code replaces the leave code used in later
                        // comparisons and as PAYCODE, and flips the sign of the totals, so a 2-day
                        // row becomes -2. The split fields used by the NPL and ABSENT branches are
                        // not negated.
                        if (!String.IsNullOrEmpty(LVRS.ALLOW_CODE.Trim()) && LVRS.ALLOW_CODE.Trim() != "")
						{
							_CLEAVE_CODE = LVRS.ALLOW_CODE.Trim();
							_LVDAY = _LVDAY * -1;
							_LVHOUR = _LVHOUR * -1;
						}


						// Checking if _LVDAY & _LVHOUR==0 then no record update into p_dtrx
						if (_LVDAY == 0 && _LVHOUR == 0)
						{
							LVRS.MoveNext();
							continue;
						}
						//End Checking if _LVDAY & _LVHOUR==0 then no record update into p_dtrx

                        if (!String.IsNullOrEmpty(LVRS.CODE) && LVRS.CODE.Length > 0 && (LVRS.CODE.Substring(0, 1) == "%" || LVRS.CODE.Substring(0, 1) == "&"))	// save leave record to P_DTRXLV

						{
							// Two row objects are used: the leave transaction is always written,
							// and the _P_DTRXAW row is created only if none exists yet.
							_P_DTRXLV P_DTRXLVRS = new _P_DTRXLV(CONNECTIONS, TRANSACTIONS);
							_P_DTRXAW P_DTRXAWRS = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

							// The key includes TRIAL_RAN. An existing row is updated in place;
							// otherwise AddNew starts a new one.
							if (P_DTRXLVRS.LoadByKey(PERIOD, CYCLE, EMPCODE, _CLEAVE_CODE,TRIAL_RAN))
							{
								// Fields assigned from themselves, here and below, keep whatever
								// the loaded row or AddNew supplied. Only the key, organisation,
								// currency, day, hour, trial and batch fields are actually
								// overwritten.
								P_DTRXLVRS.ID = P_DTRXLVRS.ID;
							}
							else
							{
								P_DTRXLVRS.AddNew();
							}

                            P_DTRXLVRS.PERIOD = PERIOD;
                            P_DTRXLVRS.CYCLE = CYCLE;
                            P_DTRXLVRS.EMPCODE = EMPCODE;
                            // NO is always written as -1 for these leave rows, whether the row is
                            // new or loaded.
                            P_DTRXLVRS.NO = -1; //197
                            P_DTRXLVRS.PAYCODE = _CLEAVE_CODE;
                            P_DTRXLVRS.SCURR_CODE = P_DTRXLVRS.SCURR_CODE;
                            P_DTRXLVRS.AMT_EE = P_DTRXLVRS.AMT_EE;
                            P_DTRXLVRS.AMT_ER = P_DTRXLVRS.AMT_ER;
                            P_DTRXLVRS.DEPARTMENT = DEPARTMENT;
                            P_DTRXLVRS.COSTCENTER = COSTCENTER;
                            P_DTRXLVRS.CATEGORY = CATEGORY;
                            P_DTRXLVRS.COMPANY = COMPANY;
                            P_DTRXLVRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
							P_DTRXLVRS.CPFTYPE = P_DTRXLVRS.CPFTYPE;
                            P_DTRXLVRS.FCURR_CODE = FCURR_CODE;
                            P_DTRXLVRS.EXCHANGE_RATE = P_DTRXLVRS.EXCHANGE_RATE;
                            P_DTRXLVRS.FAMOUNT_EE = P_DTRXLVRS.FAMOUNT_EE;
                            P_DTRXLVRS.FAMOUNT_ER = P_DTRXLVRS.FAMOUNT_ER;
                            P_DTRXLVRS.RATE = P_DTRXLVRS.RATE;
							P_DTRXLVRS.FREQUENCY = P_DTRXLVRS.FREQUENCY;
							P_DTRXLVRS.FACTOR = P_DTRXLVRS.FACTOR;
							P_DTRXLVRS.OT_TYPE = P_DTRXLVRS.OT_TYPE;
							P_DTRXLVRS.DESCR = P_DTRXLVRS.DESCR;
							// DAY and HOUR are overwritten with this row's totals, not added to
							// the stored values as FREQUENCY is in the other buckets. A second
							// leave row with the same key replaces the earlier figures.
							P_DTRXLVRS.DAY = _LVDAY;
							P_DTRXLVRS.HOUR = _LVHOUR;
							P_DTRXLVRS.HOURLYRATE = P_DTRXLVRS.HOURLYRATE;
							P_DTRXLVRS.DAILYRATE = P_DTRXLVRS.DAILYRATE;
							P_DTRXLVRS.HOURLYAMT = P_DTRXLVRS.HOURLYAMT;
							P_DTRXLVRS.DAILYAMT = P_DTRXLVRS.DAILYAMT;
							P_DTRXLVRS.CV_AMT_EE = P_DTRXLVRS.CV_AMT_EE;
							P_DTRXLVRS.CV_AMT_ER = P_DTRXLVRS.CV_AMT_ER;
                            // TRIAL_RUN is stored as TRIAL_RAN's string form, while LoadByKey
                            // receives TRIAL_RAN itself.
                            P_DTRXLVRS.TRIAL_RUN = TRIAL_RAN.ToString();
							P_DTRXLVRS.BATCH_GROUP = BATCH_GROUP;
							P_DTRXLVRS.Save();

							// This lookup passes period, cycle, employee and CLEAVE_CODE without
							// TRIAL_RAN. When it finds a row, the _P_DTRXAW record is left
							// untouched and only the leave row above is saved.
							if (!(P_DTRXAWRS.LoadByKey(PERIOD, CYCLE, EMPCODE, CLEAVE_CODE)))
							{
								P_DTRXAWRS.AddNew();

                                P_DTRXAWRS.PAYCODE = _CLEAVE_CODE;
								P_DTRXAWRS.EMPCODE = EMPCODE;
								P_DTRXAWRS.PERIOD = PERIOD;
								P_DTRXAWRS.CYCLE = CYCLE;
								P_DTRXAWRS.AMT_EE = P_DTRXAWRS.AMT_EE;
								P_DTRXAWRS.RATE = P_DTRXAWRS.RATE;
								P_DTRXAWRS.DESCR = P_DTRXAWRS.DESCR;
								P_DTRXAWRS.NO = P_DTRXAWRS.NO;
								P_DTRXAWRS.FREQUENCY = P_DTRXAWRS.FREQUENCY;
								P_DTRXAWRS.COMPANY = COMPANY;
								P_DTRXAWRS.DEPARTMENT = DEPARTMENT;
								P_DTRXAWRS.EXCHANGE_RATE = P_DTRXAWRS.EXCHANGE_RATE;
								P_DTRXAWRS.CATEGORY = CATEGORY;
								P_DTRXAWRS.COSTCENTER = COSTCENTER;
								P_DTRXAWRS.FCURR_CODE = FCURR_CODE;
								P_DTRXAWRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXAWRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXAWRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								// Save(2) is used for every aggregated bucket here, while the
								// _P_DTRXLV row above uses the parameterless Save.
								P_DTRXAWRS.Save(2);

								// Empties the object's loaded rows before the reload below, so the
								// reload is not added to the data that was just saved.
								if(P_DTRXAWRS.RowCount > 0)
									P_DTRXAWRS.ClearDataSet();

								// Reloads the saved row to get its ID, then passes that ID and the
								// stored FREQUENCY to UpdateDirectSys. This is the closing step of
								// every aggregated bucket in this method.
								if (P_DTRXAWRS.LoadByKey(PERIOD, CYCLE, EMPCODE, _CLEAVE_CODE,TRIAL_RAN))
								{
									int ID = P_DTRXAWRS.ID;
									P_DTRXAWRS.UpdateDirectSys(ID, P_DTRXAWRS.FREQUENCY);
								}
							}
						}
						else if (_CLEAVE_CODE == "NPL")
						{
							// One _P_DTRXND object serves up to four day buckets in turn. Each
							// non-zero split field is added into its own fixed PAYCODE row, and
							// zero fields are skipped.
							_P_DTRXND P_DTRXNDRS = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);

							if (_LVCDAY != 0)
							{
								// The key includes TRIAL_RAN, so trial and non-trial postings for
								// the same period, cycle, employee and paycode stay in separate
								// rows.
								if (P_DTRXNDRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-C", TRIAL_RAN))
								{
									P_DTRXNDRS.ID = P_DTRXNDRS.ID;
								}
								else
								{
									P_DTRXNDRS.AddNew();
								}
								// FREQUENCY accumulates. If "NPL Day-C" already holds 1.5 and
								// _LVCDAY is 2, it becomes 3.5. A new row starts from whatever
								// FREQUENCY AddNew gives it.
								P_DTRXNDRS.FREQUENCY = P_DTRXNDRS.FREQUENCY + _LVCDAY;
                                P_DTRXNDRS.PERIOD = PERIOD;
								P_DTRXNDRS.CYCLE = CYCLE;
								P_DTRXNDRS.EMPCODE = EMPCODE;
								P_DTRXNDRS.PAYCODE = "NPL Day-C";
								P_DTRXNDRS.AMT_EE = P_DTRXNDRS.AMT_EE;
								P_DTRXNDRS.RATE = P_DTRXNDRS.RATE;
								P_DTRXNDRS.DESCR = P_DTRXNDRS.DESCR;
								P_DTRXNDRS.NO = 0;
								P_DTRXNDRS.COMPANY = COMPANY;
								P_DTRXNDRS.DEPARTMENT = DEPARTMENT;
								P_DTRXNDRS.CATEGORY = CATEGORY;
								P_DTRXNDRS.COSTCENTER = COSTCENTER;
								P_DTRXNDRS.FCURR_CODE = FCURR_CODE;
								P_DTRXNDRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXNDRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXNDRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXNDRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXNDRS.EXCHANGE_RATE = 1;
									else
										P_DTRXNDRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXNDRS.EXCHANGE_RATE = 1;
								}

								// The stored source currency is always the local currency code,
								// whatever the foreign code is.
								P_DTRXNDRS.SCURR_CODE = LOCAL_CURR_CODE;

								P_DTRXNDRS.Save(2);

								if(P_DTRXNDRS.RowCount > 0)
									P_DTRXNDRS.ClearDataSet();


								if (P_DTRXNDRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-C", TRIAL_RAN))
								{
									int ID = P_DTRXNDRS.ID;
									P_DTRXNDRS.UpdateDirectSys(ID, P_DTRXNDRS.FREQUENCY);
								}

							}
							if (_LVLDAY != 0)
							{
								// The object still holds the last bucket's reloaded row. Clearing
								// it first keeps LoadByKey or AddNew from working on top of that
								// row.
								if (P_DTRXNDRS != null)
									if (P_DTRXNDRS.RowCount > 0)
										P_DTRXNDRS.ClearDataSet();


								// "NPL Day-L" receives _LVLDAY here, and the _LVXODAY block below
								// adds into the same paycode.
								if (P_DTRXNDRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-L", TRIAL_RAN))
								{
									P_DTRXNDRS.ID = P_DTRXNDRS.ID;
								}

								else
								{
									P_DTRXNDRS.AddNew();
								}

								// Adds _LVLDAY on top of any stored "NPL Day-L" frequency, the
								// same way as the C bucket.
								P_DTRXNDRS.FREQUENCY = P_DTRXNDRS.FREQUENCY + _LVLDAY;
								P_DTRXNDRS.PERIOD = PERIOD;
								P_DTRXNDRS.CYCLE = CYCLE;
								P_DTRXNDRS.EMPCODE = EMPCODE;
								P_DTRXNDRS.PAYCODE = "NPL Day-L";
								P_DTRXNDRS.AMT_EE = P_DTRXNDRS.AMT_EE;
								P_DTRXNDRS.RATE = P_DTRXNDRS.RATE;
								P_DTRXNDRS.DESCR = P_DTRXNDRS.DESCR;
								P_DTRXNDRS.NO = 0;
								P_DTRXNDRS.COMPANY = COMPANY;
								P_DTRXNDRS.DEPARTMENT = DEPARTMENT;
								P_DTRXNDRS.CATEGORY = CATEGORY;
								P_DTRXNDRS.COSTCENTER = COSTCENTER;
								P_DTRXNDRS.FCURR_CODE = FCURR_CODE;
								P_DTRXNDRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXNDRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXNDRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXNDRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXNDRS.EXCHANGE_RATE = 1;
									else
										P_DTRXNDRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXNDRS.EXCHANGE_RATE = 1;
								}

								P_DTRXNDRS.SCURR_CODE = LOCAL_CURR_CODE;
								P_DTRXNDRS.Save(2);

								if(P_DTRXNDRS.RowCount > 0)
									P_DTRXNDRS.ClearDataSet();

								if (P_DTRXNDRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-L", TRIAL_RAN))
								{
									int ID = P_DTRXNDRS.ID;
									P_DTRXNDRS.UpdateDirectSys(ID, P_DTRXNDRS.FREQUENCY);
								}

							}
							if (_LVXDAY != 0)
							{
								if (P_DTRXNDRS != null)
									if (P_DTRXNDRS.RowCount > 0)
										P_DTRXNDRS.ClearDataSet();

                                // The same find-or-add step in condensed form: AddNew when no "NPL
                                // Day-N" row matches, otherwise keep the loaded row.
                                if (!(P_DTRXNDRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-N", TRIAL_RAN))) P_DTRXNDRS.AddNew();
                                else P_DTRXNDRS.ID = P_DTRXNDRS.ID;
								P_DTRXNDRS.EMPCODE = EMPCODE;
								P_DTRXNDRS.CYCLE = CYCLE;
								P_DTRXNDRS.PERIOD = PERIOD;
								P_DTRXNDRS.PAYCODE = "NPL Day-N";
								// FREQUENCY is added to after the key fields are set. The order
								// makes no difference, because the key fields do not feed the sum.
								P_DTRXNDRS.FREQUENCY = P_DTRXNDRS.FREQUENCY + _LVXDAY;
								P_DTRXNDRS.AMT_EE = P_DTRXNDRS.AMT_EE;
								P_DTRXNDRS.RATE = P_DTRXNDRS.RATE;
								P_DTRXNDRS.DESCR = P_DTRXNDRS.DESCR;
								P_DTRXNDRS.NO = 0;
								P_DTRXNDRS.COMPANY = COMPANY;
								P_DTRXNDRS.DEPARTMENT = DEPARTMENT;
								P_DTRXNDRS.CATEGORY = CATEGORY;
								P_DTRXNDRS.COSTCENTER = COSTCENTER;
								P_DTRXNDRS.FCURR_CODE = FCURR_CODE;
								P_DTRXNDRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXNDRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXNDRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXNDRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXNDRS.EXCHANGE_RATE = 1;
									else
										P_DTRXNDRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXNDRS.EXCHANGE_RATE = 1;
								}

								P_DTRXNDRS.SCURR_CODE = LOCAL_CURR_CODE;

								P_DTRXNDRS.Save(2);

								if(P_DTRXNDRS.RowCount > 0)
									P_DTRXNDRS.ClearDataSet();

								if (P_DTRXNDRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-N", TRIAL_RAN))
								{
									int ID = P_DTRXNDRS.ID;
									P_DTRXNDRS.UpdateDirectSys(ID, P_DTRXNDRS.FREQUENCY);
								}

							}

							if (_LVXODAY != 0)
							{
								if (P_DTRXNDRS != null)
									if (P_DTRXNDRS.RowCount > 0)
										P_DTRXNDRS.ClearDataSet();

								// _LVXODAY is also posted to "NPL Day-L". If _LVLDAY is 1 and
								// _LVXODAY is 0.5, that row gains 1.5 in total over the two
								// blocks, with two saves and two UpdateDirectSys calls.
								if (!(P_DTRXNDRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-L", TRIAL_RAN))) 
									P_DTRXNDRS.AddNew();

								else 
									P_DTRXNDRS.ID = P_DTRXNDRS.ID;

								P_DTRXNDRS.EMPCODE = EMPCODE;
								P_DTRXNDRS.CYCLE = CYCLE;
								P_DTRXNDRS.PERIOD = PERIOD;
								P_DTRXNDRS.PAYCODE = "NPL Day-L";
								P_DTRXNDRS.FREQUENCY = P_DTRXNDRS.FREQUENCY + _LVXODAY;
								P_DTRXNDRS.AMT_EE = P_DTRXNDRS.AMT_EE;
								P_DTRXNDRS.RATE = P_DTRXNDRS.RATE;
								P_DTRXNDRS.DESCR = P_DTRXNDRS.DESCR;
								P_DTRXNDRS.NO = 0;
								P_DTRXNDRS.COMPANY = COMPANY;
								P_DTRXNDRS.DEPARTMENT = DEPARTMENT;
								P_DTRXNDRS.CATEGORY = CATEGORY;
								P_DTRXNDRS.COSTCENTER = COSTCENTER;
								P_DTRXNDRS.FCURR_CODE = FCURR_CODE;
								P_DTRXNDRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXNDRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXNDRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXNDRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXNDRS.EXCHANGE_RATE = 1;
									else
										P_DTRXNDRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXNDRS.EXCHANGE_RATE = 1;
								}

								P_DTRXNDRS.SCURR_CODE = LOCAL_CURR_CODE;
								P_DTRXNDRS.Save(2);

								if(P_DTRXNDRS.RowCount > 0)
									P_DTRXNDRS.ClearDataSet();

								if (P_DTRXNDRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Day-L", TRIAL_RAN))
								{
									int ID = P_DTRXNDRS.ID;
									P_DTRXNDRS.UpdateDirectSys(ID, P_DTRXNDRS.FREQUENCY);
								}

							}
							// NPL rows also post hours. _LVCHOUR and _LVLHOUR go to "NPL Hr-C" and
							// "NPL Hr-L", the same paycodes the NPLHOUR branch uses, so both kinds
							// of row add into one pair of hour rows.
							_P_DTRXNH P_DTRXNHRS = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
							if (_LVCHOUR != 0)
							{

                                // The object was just created, so the null test always passes. The
                                // RowCount check clears only if it already holds data.
                                if (P_DTRXNHRS != null)
									if (P_DTRXNHRS.RowCount > 0)
										P_DTRXNHRS.ClearDataSet();

								if (P_DTRXNHRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-C", TRIAL_RAN)) 
									P_DTRXNHRS.ID = P_DTRXNHRS.ID;
								else 
									P_DTRXNHRS.AddNew();

								// Adds _LVCHOUR to the stored hour total. For example, 3 stored
								// plus 1.5 gives 4.5.
								P_DTRXNHRS.FREQUENCY = P_DTRXNHRS.FREQUENCY + _LVCHOUR;
								P_DTRXNHRS.PERIOD = PERIOD;
								P_DTRXNHRS.CYCLE = CYCLE;
								P_DTRXNHRS.EMPCODE = EMPCODE;
								P_DTRXNHRS.PAYCODE = "NPL Hr-C";
								P_DTRXNHRS.AMT_EE = P_DTRXNHRS.AMT_EE;
								P_DTRXNHRS.RATE = P_DTRXNHRS.RATE;
								P_DTRXNHRS.DESCR = P_DTRXNHRS.DESCR;
								P_DTRXNHRS.NO = 0;
								P_DTRXNHRS.COMPANY = COMPANY;
								P_DTRXNHRS.DEPARTMENT = DEPARTMENT;
								P_DTRXNHRS.CATEGORY = CATEGORY;
								P_DTRXNHRS.COSTCENTER = COSTCENTER;
								P_DTRXNHRS.FCURR_CODE = FCURR_CODE;
								P_DTRXNHRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXNHRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXNHRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXNHRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXNHRS.EXCHANGE_RATE = 1;
									else
										P_DTRXNHRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXNHRS.EXCHANGE_RATE = 1;
								}

								P_DTRXNHRS.SCURR_CODE = LOCAL_CURR_CODE;

								P_DTRXNHRS.Save(2);

								if(P_DTRXNHRS.RowCount > 0)
									P_DTRXNHRS.ClearDataSet();

								if (P_DTRXNHRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-C", TRIAL_RAN))
								{
									int ID = P_DTRXNHRS.ID;
									P_DTRXNHRS.UpdateDirectSys(ID, P_DTRXNHRS.FREQUENCY);
								}

							}
							// The L hour bucket runs whether or not the C hour bucket ran, because
							// each one clears the shared object first.
							if (_LVLHOUR != 0)
							{

								if (P_DTRXNHRS != null)
									if (P_DTRXNHRS.RowCount > 0)
										P_DTRXNHRS.ClearDataSet();

								if (P_DTRXNHRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-L", TRIAL_RAN)) 
									P_DTRXNHRS.ID = P_DTRXNHRS.ID;
								else 
									P_DTRXNHRS.AddNew();

								P_DTRXNHRS.FREQUENCY = P_DTRXNHRS.FREQUENCY + _LVLHOUR;
								P_DTRXNHRS.PERIOD = PERIOD;
								P_DTRXNHRS.CYCLE = CYCLE;
								P_DTRXNHRS.EMPCODE = EMPCODE;
								P_DTRXNHRS.PAYCODE = "NPL Hr-L";
								P_DTRXNHRS.AMT_EE = P_DTRXNHRS.AMT_EE;
								P_DTRXNHRS.RATE = P_DTRXNHRS.RATE;
								P_DTRXNHRS.DESCR = P_DTRXNHRS.DESCR;
								P_DTRXNHRS.NO = 0;
								P_DTRXNHRS.COMPANY = COMPANY;
								P_DTRXNHRS.DEPARTMENT = DEPARTMENT;
								P_DTRXNHRS.CATEGORY = CATEGORY;
								P_DTRXNHRS.COSTCENTER = COSTCENTER;
								P_DTRXNHRS.FCURR_CODE = FCURR_CODE;
								P_DTRXNHRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXNHRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXNHRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXNHRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXNHRS.EXCHANGE_RATE = 1;
									else
										P_DTRXNHRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXNHRS.EXCHANGE_RATE = 1;
								}
								P_DTRXNHRS.SCURR_CODE = LOCAL_CURR_CODE;

								P_DTRXNHRS.Save(2);

								if(P_DTRXNHRS.RowCount > 0)
									P_DTRXNHRS.ClearDataSet();

								if (P_DTRXNHRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-L", TRIAL_RAN))
								{
									int ID = P_DTRXNHRS.ID;
									P_DTRXNHRS.UpdateDirectSys(ID, P_DTRXNHRS.FREQUENCY);
								}

							}
						}
						else if (_CLEAVE_CODE == "ANNU")
						{
							// ANNU rows go to Com.UpdateWages under "ANLV_CUR" with the value
							// _LVCDAY + _LVLDAY, for example 1 + 2 = 3. _LVXDAY, _LVXODAY and the
							// hour fields are not passed. This call takes TRIAL_RUN and
							// COMPANYCODE, where the row objects use TRIAL_RAN and COMPANY.
							Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "ANLV_CUR", -1, 0, 0,
								DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "",
								0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1,
								_LVCDAY + _LVLDAY, TRIAL_RUN, BATCH_GROUP); //247
						}
						else if (_CLEAVE_CODE == "SICK")  //'Sick Leave
						{
							// SICK rows make the same call as ANNU under "SICKLV_CUR", again
							// passing _LVCDAY + _LVLDAY.
							Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "SICKLV_CUR", -1, 0, 0,
								DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "",
								0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1,
								_LVCDAY + _LVLDAY, TRIAL_RUN, BATCH_GROUP); //247
						}
						else if (_CLEAVE_CODE == "ABSENT")
						{
							// ABSENT rows use four day buckets, "Absent-C", "Absent-L", "Absent-N"
							// and "Absent-O", each filled only when its split field is non-zero.
							_P_DTRXAS P_DTRXASRS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);

							if (_LVCDAY != 0)
							{
								// This first lookup is keyed on period, cycle, employee and
								// paycode without TRIAL_RAN, while the reload after saving passes
								// TRIAL_RAN.
								if (P_DTRXASRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-C"))
								{
									P_DTRXASRS.ID = P_DTRXASRS.ID;
								}
								else
								{
									P_DTRXASRS.AddNew();
								}
								// Adds _LVCDAY into the stored Absent-C frequency, the same
								// accumulation as the NPL buckets.
								P_DTRXASRS.FREQUENCY = P_DTRXASRS.FREQUENCY + _LVCDAY;
								P_DTRXASRS.PERIOD = PERIOD;
								P_DTRXASRS.CYCLE = CYCLE;
								P_DTRXASRS.EMPCODE = EMPCODE;
								P_DTRXASRS.PAYCODE = "Absent-C";
								P_DTRXASRS.AMT_EE = P_DTRXASRS.AMT_EE;
								P_DTRXASRS.RATE = P_DTRXASRS.RATE;
								P_DTRXASRS.DESCR = P_DTRXASRS.DESCR;
								P_DTRXASRS.NO = 0;
								P_DTRXASRS.COMPANY = COMPANY;
								P_DTRXASRS.DEPARTMENT = DEPARTMENT;
								P_DTRXASRS.CATEGORY = CATEGORY;
								P_DTRXASRS.COSTCENTER = COSTCENTER;
								P_DTRXASRS.FCURR_CODE = FCURR_CODE;
								P_DTRXASRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXASRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXASRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXASRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXASRS.EXCHANGE_RATE = 1;
									else
										P_DTRXASRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXASRS.EXCHANGE_RATE = 1;
								}

								P_DTRXASRS.SCURR_CODE = LOCAL_CURR_CODE;
								P_DTRXASRS.Save(2);

								if(P_DTRXASRS.RowCount > 0)
									P_DTRXASRS.ClearDataSet();

								if (P_DTRXASRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-C", TRIAL_RAN))
								{
									int ID = P_DTRXASRS.ID;
									P_DTRXASRS.UpdateDirectSys(ID, P_DTRXASRS.FREQUENCY);
								}

							}
							if (_LVLDAY != 0)
							{
								// Clears the rows left by the Absent-C reload so that the Absent-L
								// lookup starts empty.
								if (P_DTRXASRS != null)
									if (P_DTRXASRS.RowCount > 0)
										P_DTRXASRS.ClearDataSet();

								if (P_DTRXASRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-L", TRIAL_RAN)) 
									P_DTRXASRS.ID = P_DTRXASRS.ID;
								else 
									P_DTRXASRS.AddNew();

								P_DTRXASRS.FREQUENCY = P_DTRXASRS.FREQUENCY + _LVLDAY;
								P_DTRXASRS.PERIOD = PERIOD;
								P_DTRXASRS.CYCLE = CYCLE;
								P_DTRXASRS.EMPCODE = EMPCODE;
								P_DTRXASRS.PAYCODE = "Absent-L";
								P_DTRXASRS.AMT_EE = P_DTRXASRS.AMT_EE;
								P_DTRXASRS.RATE = P_DTRXASRS.RATE;
								P_DTRXASRS.DESCR = P_DTRXASRS.DESCR;
								P_DTRXASRS.NO = 0;
								P_DTRXASRS.COMPANY = COMPANY;
								P_DTRXASRS.DEPARTMENT = DEPARTMENT;
								P_DTRXASRS.CATEGORY = CATEGORY;
								P_DTRXASRS.COSTCENTER = COSTCENTER;
								P_DTRXASRS.FCURR_CODE = FCURR_CODE;
								P_DTRXASRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXASRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXASRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXASRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXASRS.EXCHANGE_RATE = 1;
									else
										P_DTRXASRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXASRS.EXCHANGE_RATE = 1;
								}

								P_DTRXASRS.SCURR_CODE = LOCAL_CURR_CODE;

								P_DTRXASRS.Save(2);

								if(P_DTRXASRS.RowCount > 0)
									P_DTRXASRS.ClearDataSet();

								if (P_DTRXASRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-L", TRIAL_RAN))
								{
									int ID = P_DTRXASRS.ID;
									P_DTRXASRS.UpdateDirectSys(ID, P_DTRXASRS.FREQUENCY);
								}

							}
							if (_LVXDAY != 0)
							{
								if (P_DTRXASRS != null)
									if (P_DTRXASRS.RowCount > 0)
										P_DTRXASRS.ClearDataSet();

								if (!(P_DTRXASRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-N", TRIAL_RAN)))
									P_DTRXASRS.AddNew();
								else 
									P_DTRXASRS.ID = P_DTRXASRS.ID;
												   
								P_DTRXASRS.EMPCODE = EMPCODE;
								P_DTRXASRS.CYCLE = CYCLE;
								P_DTRXASRS.PERIOD = PERIOD;
								P_DTRXASRS.PAYCODE = "Absent-N";
								// Adds _LVXDAY into the "Absent-N" row.
								P_DTRXASRS.FREQUENCY = P_DTRXASRS.FREQUENCY + _LVXDAY;
								P_DTRXASRS.AMT_EE = P_DTRXASRS.AMT_EE;
								P_DTRXASRS.RATE = P_DTRXASRS.RATE;
								P_DTRXASRS.DESCR = P_DTRXASRS.DESCR;
								P_DTRXASRS.NO = 0;
								P_DTRXASRS.COMPANY = COMPANY;
								P_DTRXASRS.DEPARTMENT = DEPARTMENT;
								P_DTRXASRS.CATEGORY = CATEGORY;
								P_DTRXASRS.COSTCENTER = COSTCENTER;
								P_DTRXASRS.FCURR_CODE = FCURR_CODE;
								P_DTRXASRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXASRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXASRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXASRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXASRS.EXCHANGE_RATE = 1;
									else
										P_DTRXASRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXASRS.EXCHANGE_RATE = 1;
								}

								P_DTRXASRS.SCURR_CODE = LOCAL_CURR_CODE;
								P_DTRXASRS.Save(2);

								if(P_DTRXASRS.RowCount > 0)
									P_DTRXASRS.ClearDataSet();

								if (P_DTRXASRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-N", TRIAL_RAN))
								{
									int ID = P_DTRXASRS.ID;
									P_DTRXASRS.UpdateDirectSys(ID, P_DTRXASRS.FREQUENCY);
								}

							}
							if (_LVXODAY != 0)
							{
								if (P_DTRXASRS != null)
									if (P_DTRXASRS.RowCount > 0)
										P_DTRXASRS.ClearDataSet();

								if (!(P_DTRXASRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-O", TRIAL_RAN))) 
									P_DTRXASRS.AddNew();
								else 
									P_DTRXASRS.ID = P_DTRXASRS.ID;

								P_DTRXASRS.EMPCODE = EMPCODE;
								P_DTRXASRS.CYCLE = CYCLE;
								P_DTRXASRS.PERIOD = PERIOD;
								P_DTRXASRS.PAYCODE = "Absent-O";
								// Unlike NPL, ABSENT posts _LVXODAY to its own "Absent-O" row
								// rather than to the L bucket.
								P_DTRXASRS.FREQUENCY = P_DTRXASRS.FREQUENCY + _LVXODAY;
								P_DTRXASRS.AMT_EE = P_DTRXASRS.AMT_EE;
								P_DTRXASRS.RATE = P_DTRXASRS.RATE;
								P_DTRXASRS.DESCR = P_DTRXASRS.DESCR;
								// Absent-O keeps the loaded or default NO, where the other absent
								// buckets write 0.
								P_DTRXASRS.NO = P_DTRXASRS.NO;
								P_DTRXASRS.COMPANY = COMPANY;
								P_DTRXASRS.DEPARTMENT = DEPARTMENT;
								P_DTRXASRS.CATEGORY = CATEGORY;
								P_DTRXASRS.COSTCENTER = COSTCENTER;
								P_DTRXASRS.FCURR_CODE = FCURR_CODE;
								P_DTRXASRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXASRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXASRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXASRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXASRS.EXCHANGE_RATE = 1;
									else
										P_DTRXASRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXASRS.EXCHANGE_RATE = 1;
								}

								P_DTRXASRS.SCURR_CODE = LOCAL_CURR_CODE;

								P_DTRXASRS.Save(2);

								if(P_DTRXASRS.RowCount > 0)
									P_DTRXASRS.ClearDataSet();

								if (P_DTRXASRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "Absent-O", TRIAL_RAN))
								{
									int ID = P_DTRXASRS.ID;
									P_DTRXASRS.UpdateDirectSys(ID, P_DTRXASRS.FREQUENCY);
								}

							}
						}
						else if (_CLEAVE_CODE == "NPLHOUR") //'No Pay Hour
						{
							// NPLHOUR rows post only hours, to the same "NPL Hr-C" and "NPL Hr-L"
							// rows that NPL rows add to. This branch uses its own local _P_DTRXNH
							// object.
							_P_DTRXNH P_DTRXNHRS = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);


							if (_LVCHOUR != 0)
							{
								if (P_DTRXNHRS != null)
									if (P_DTRXNHRS.RowCount > 0)
										P_DTRXNHRS.ClearDataSet();

								if (P_DTRXNHRS.LoadByKey(PERIOD, CYCLE, EMPCODE,"NPL Hr-C", TRIAL_RAN))
								{
									P_DTRXNHRS.ID = P_DTRXNHRS.ID;
								}
								else
								{
									P_DTRXNHRS.AddNew();
								}
								
								// Adds _LVCHOUR into "NPL Hr-C". A stored value of 2 plus 1 gives
								// 3.
								P_DTRXNHRS.FREQUENCY = P_DTRXNHRS.FREQUENCY + _LVCHOUR;
								P_DTRXNHRS.PERIOD = PERIOD;
								P_DTRXNHRS.CYCLE = CYCLE;
								P_DTRXNHRS.EMPCODE = EMPCODE;
								P_DTRXNHRS.PAYCODE = "NPL Hr-C";
								P_DTRXNHRS.AMT_EE = P_DTRXNHRS.AMT_EE;
								P_DTRXNHRS.RATE = P_DTRXNHRS.RATE;
								P_DTRXNHRS.DESCR = P_DTRXNHRS.DESCR;
								P_DTRXNHRS.NO = 0;
								P_DTRXNHRS.COMPANY = COMPANY;
								P_DTRXNHRS.DEPARTMENT = DEPARTMENT;
								P_DTRXNHRS.CATEGORY = CATEGORY;
								P_DTRXNHRS.COSTCENTER = COSTCENTER;
								P_DTRXNHRS.FCURR_CODE = FCURR_CODE;
								P_DTRXNHRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXNHRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXNHRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXNHRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXNHRS.EXCHANGE_RATE = 1;
									else
										P_DTRXNHRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXNHRS.EXCHANGE_RATE = 1;
								}

								P_DTRXNHRS.SCURR_CODE = LOCAL_CURR_CODE;
								P_DTRXNHRS.Save(2);

								if(P_DTRXNHRS.RowCount > 0)
									P_DTRXNHRS.ClearDataSet();

								if (P_DTRXNHRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-C", TRIAL_RAN))
								{
									int ID = P_DTRXNHRS.ID;
									P_DTRXNHRS.UpdateDirectSys(ID, P_DTRXNHRS.FREQUENCY);
								}

							}
							if (_LVLHOUR != 0)
							{

								if (P_DTRXNHRS != null)
									if (P_DTRXNHRS.RowCount > 0)
										P_DTRXNHRS.ClearDataSet();

								if (P_DTRXNHRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-L", TRIAL_RAN)) 
									P_DTRXNHRS.ID = P_DTRXNHRS.ID;
								else 
									P_DTRXNHRS.AddNew();

								// Adds _LVLHOUR into "NPL Hr-L" on top of any hours already stored
								// there, including hours posted by NPL rows.
								P_DTRXNHRS.FREQUENCY = P_DTRXNHRS.FREQUENCY + _LVLHOUR;
								P_DTRXNHRS.PERIOD = PERIOD;
								P_DTRXNHRS.CYCLE = CYCLE;
								P_DTRXNHRS.EMPCODE = EMPCODE;
								P_DTRXNHRS.PAYCODE = "NPL Hr-L";
								P_DTRXNHRS.AMT_EE = P_DTRXNHRS.AMT_EE;
								P_DTRXNHRS.RATE = P_DTRXNHRS.RATE;
								P_DTRXNHRS.DESCR = P_DTRXNHRS.DESCR;
								P_DTRXNHRS.NO = 0;
								P_DTRXNHRS.COMPANY = COMPANY;
								P_DTRXNHRS.DEPARTMENT = DEPARTMENT;
								P_DTRXNHRS.CATEGORY = CATEGORY;
								P_DTRXNHRS.COSTCENTER = COSTCENTER;
								P_DTRXNHRS.FCURR_CODE = FCURR_CODE;
								P_DTRXNHRS.BATCH_GROUP = BATCH_GROUP;
								P_DTRXNHRS.TRIAL_RUN = TRIAL_RAN.ToString();
								P_DTRXNHRS.CPFREFERENCE = EMPLOYER_CPF_REF; //182
								//                      ' if no foriegn currency code then set exchange rate =1
								if ((FCURR_CODE.Trim() != string.Empty) && (LOCAL_CURR_CODE.Trim() != string.Empty))
								{
									if (FCURR_CODE == "")
										P_DTRXNHRS.EXCHANGE_RATE = 1;
									else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
										P_DTRXNHRS.EXCHANGE_RATE = 1;
									else
										P_DTRXNHRS.EXCHANGE_RATE = NEXRATE_LOCAL;
								}
								else
								{
									P_DTRXNHRS.EXCHANGE_RATE = 1;
								}
								P_DTRXNHRS.SCURR_CODE = LOCAL_CURR_CODE;

								P_DTRXNHRS.Save(2);

								if(P_DTRXNHRS.RowCount > 0)
									P_DTRXNHRS.ClearDataSet();

								if (P_DTRXNHRS.LoadByKey(PERIOD, CYCLE, EMPCODE, "NPL Hr-L", TRIAL_RAN))
								{
									int ID = P_DTRXNHRS.ID;
									P_DTRXNHRS.UpdateDirectSys(ID, P_DTRXNHRS.FREQUENCY);
								}

							}
						}

						// Rows that fall through every branch, such as an allowance-coded row
						// whose code does not begin with % or &, still reach this MoveNext after
						// Get_Leave_Day, without posting anything.
						LVRS.MoveNext();
					}

				}

			}
			catch (Exception eX)
			{
				// Any failure is rethrown as a plain Exception carrying only the message text, so
				// callers cannot tell failures apart by exception type. Rows saved before the
				// failure stay saved unless the shared TRANSACTIONS is rolled back elsewhere.
				throw new Exception(eX.Message);
			}
		}
	}
}
