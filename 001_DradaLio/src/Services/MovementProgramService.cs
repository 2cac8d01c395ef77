/*
 * Keeps a member's movement program on the device: it fetches a program from the API, turns its
 * weeks and workouts into local rows, and replaces, reads or clears those rows through separate
 * repositories. CreateMovementProgramAsync only builds entities and display models from the
 * response. Nothing is stored until the caller passes its tuple items to
 * AddMovementProgramSqliteDataAsync, which relies on the week Ids and order that
 * CreateMovementProgramAsync set. Rows link by key: each workout's MovementProgramId is a week Id,
 * and equipment and body-target rows carry the workout's ActivityId. The program's name, colour
 * and progress values live in one info row per member, which the getters read back, while
 * per-member flags sit in Xamarin.Essentials Preferences under keys ending in the member Id.
 */
using DradaLio.Models;
using DradaLio.Models.Api;
using DradaLio.Services.Api;
using DradaLio.Services.Data;
using DradaLio.Services.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DradaLio.Services
{
    public class MovementProgramService : IMovementProgramService
    {
        /// <summary>
        /// Apart from these repositories and the API client the service holds no state; the flags
        /// it touches live in Preferences, which other code can read and change.
        /// </summary>
        private readonly IDataRepository<MovementProgramWeek> _movementProgramRepository;
        private readonly IDataRepository<MovementProgramInfo> _movementProgramInfoRepository;
        private readonly IDataRepository<Workout> _workoutRepository;
        private readonly IDataRepository<WorkoutBodyTarget> _bodyTargetRepository;
        private readonly IDataRepository<WorkoutEquipment> _equipmentRepository;
        private readonly IApiService _apiService;
        private readonly IDataRepository<ActiveAteQuestion> _activeAteQuestionRepository;
        private readonly IDataRepository<ActiveAteAnswer> _activeAteAnswerRepository;

        public MovementProgramService(IDataRepository<MovementProgramWeek> movementProgramRepository,
                                      IDataRepository<MovementProgramInfo> movementProgramInfoRepository,
                                      IDataRepository<Workout> workoutRepository,
                                      IDataRepository<WorkoutBodyTarget> bodyTargetRepository,
                                      IDataRepository<WorkoutEquipment> equipmentRepository,
                                      IApiService apiService,
                                      IDataRepository<ActiveAteQuestion> activeAteQuestionRepository,
                                      IDataRepository<ActiveAteAnswer> activeAteAnswerRepository)
        {
            _movementProgramRepository = movementProgramRepository;
            _movementProgramInfoRepository = movementProgramInfoRepository;
            _workoutRepository = workoutRepository;
            _bodyTargetRepository = bodyTargetRepository;
            _equipmentRepository = equipmentRepository;
            _apiService = apiService;
            _activeAteQuestionRepository = activeAteQuestionRepository;
            _activeAteAnswerRepository = activeAteAnswerRepository;
        }

        /// <summary>
        /// Deletes the member's stored weeks, the workouts under them and those workouts' equipment
        /// and body-target rows, then drops three progress flags. The lookups chain from weeks to
        /// workouts to child rows, so they all run before any delete. The four deletes then run
        /// concurrently, and if one fails the awaited WhenAll throws and the flags are not removed.
        /// </summary>
        public async Task ClearAllMovementDataForMemberAsync(int memberId)
        {
            var movementRecords = await _movementProgramRepository.GetAllWithFilterAsync(e => e.MemberId == memberId, e => e.Id);
            var programIds = movementRecords.Select(e => e.Id);
            var workouts = await _workoutRepository.GetAllWithFilterAsync(e => programIds.Contains(e.MovementProgramId), e => e.Id);
            var workoutIds = workouts.Select(e => e.ActivityId);

            // Child rows hold their workout's ActivityId in WorkoutId, so these filters match on it.
            var bodytargets = await _bodyTargetRepository.GetAllWithFilterAsync(e => workoutIds.Contains(e.WorkoutId), e => e.Id);
            var equipments = await _equipmentRepository.GetAllWithFilterAsync(e => workoutIds.Contains(e.WorkoutId), e => e.Id);


            var taskList = new List<Task>()
            {
                _equipmentRepository.BulkDeleteAsync(equipments),
                _bodyTargetRepository.BulkDeleteAsync(bodytargets),
                _workoutRepository.BulkDeleteAsync(workouts),
                _movementProgramRepository.BulkDeleteAsync(movementRecords)
            };

            await Task.WhenAll(taskList);

            // Keys are per member, so member 42's flag is HasMovementProgramStarted-42 and other
            // members' flags are untouched.
            Preferences.Remove($"HasMovementProgramStarted-{memberId}");
            Preferences.Remove($"HasMicrowaveMovesStarted-{memberId}");
            Preferences.Remove($"HasStretchesStarted-{memberId}");

        }

        /// <summary>
        /// Calls the API for a program and turns its weeks into unsaved week and workout entities
        /// plus display models, returning them with the raw response for
        /// AddMovementProgramSqliteDataAsync to store. Weeks get consecutive Ids after the highest
        /// stored one. The first week is the current week, and each week is dated seven days after
        /// the one before.
        /// </summary>
        public async Task<Tuple<List<MovementProgramWeek>,
            List<Workout>,
            List<MovementProgramModel>,
            MovementProgramResponseDto>>
                CreateMovementProgramAsync(int memberId,
                                        string appRelease,
                                        string connectionToken,
                                        int progressProgramID = 0)
        {
            var entityList = new List<MovementProgramWeek>();
            var workoutentityList = new List<Workout>();

            var requestDto = new MovementProgramRequestDto
            {
                AppRelease = appRelease,
                ConnectionToken = connectionToken
            };

            // ProgressProgramID is only set for a non-zero value, so the default 0 leaves the
            // request property unassigned.
            if(progressProgramID != 0)
            {
                requestDto.ProgressProgramID = progressProgramID;
            }            

            // Nothing in this method writes to storage, so a failed API call leaves stored data
            // untouched.
            MovementProgramResponseDto response = await _apiService.FetchMovementProgram(requestDto);

            // New week Ids continue from the highest stored week Id, or
            // from 0 when none is stored, so a device with no weeks numbers the new ones 1, 2, 3
            // and so on.
            var programId = (await _movementProgramRepository.GetFirstAsync(e => e.Id > 0, e => e.Id, false))?.Id ?? 0;
            var progressNumber = 0;
            // Date drops the time of day, so every week timestamp lands on midnight of a local
            // date.
            DateTimeOffset dateOfProg = DateTimeOffset.Now.Date;
            var daysAdded = 7;

            foreach (var movementWeek in response.MovementProgram.Weeks)
            {
                MovementProgramWeek entity = new MovementProgramWeek
                {
                    Id = ++programId,
                    MemberId = memberId,
                    WeekNumber = movementWeek.WeekNumber,
                    NumberOfWorkouts = movementWeek.NumberOfWorkouts,
                    TotalTimeSpent = movementWeek.TimeSpentMoving,
                    IsCurrentWeek = false
                };

                // Only the first week of the response is marked current. Week n, counting from 0,
                // is dated n × 7 days from today: with three weeks starting on day D they get D,
                // D+7 and D+14.
                if(progressNumber == 0)
                {
                    entity.IsCurrentWeek = true;
                    entity.TimeStamp = dateOfProg;
                }
                else
                {
                    entity.TimeStamp = dateOfProg.AddDays(progressNumber * daysAdded);
                }

                progressNumber += 1;

                entityList.Add(entity);

                foreach (var movementWorkOut in movementWeek.Workouts)
                {
                    // Equipment and body-target lists start empty here;
                    // AddMovementProgramSqliteDataAsync fills them after inserting those rows.
                    var workoutEntity = new Workout
                    {
                        MovementProgramId = entity.Id,
                        TipsAndTricks = movementWorkOut.TipsAndTricks,
                        Name = movementWorkOut.Name,
                        VideoUrlHD = movementWorkOut.VideoLinkHD,
                        VideoUrlMD = movementWorkOut.VideoLinkMD,
                        VideoUrlSD = movementWorkOut.VideoLinkSD,
                        ThumbnailRectangle = movementWorkOut.ThumbnailRectangle,
                        ThumbnailTile = movementWorkOut.ThumbnailTile,
                        InterstitialThumbNail = movementWorkOut.InterstitialThumbNail,
                        Category = movementWorkOut.Category,
                        ActivityId = movementWorkOut.ActivityId,
                        SuggestedTime = movementWorkOut.SuggestedTime,
                        Equipments = new List<WorkoutEquipment>(),
                        BodyTargets = new List<WorkoutBodyTarget>()
                    };

                    workoutentityList.Add(workoutEntity);
                }
            }

            // Each week becomes a display model with IsEnabled true and its own IsCurrentWeek, so
            // in this result only the first week shows as current; a response with no weeks gives
            // an empty list.
            var programs = new List<MovementProgramModel>();
            if (entityList.Any(e => e.IsCurrentWeek))
            {
                programs.AddRange(entityList.Select(e => new MovementProgramModel
                {
                    Id = e.Id,
                    WeekNumber = e.WeekNumber,
                    NumberOfWorkouts = e.NumberOfWorkouts,
                    TotalTimeSpent = e.TotalTimeSpent,
                    IsCurrentWeek = e.IsCurrentWeek,
                    IsEnabled = true
                }));
            }
            else
            {
                programs.AddRange(entityList.Select(e => new MovementProgramModel
                {
                    Id = e.Id,
                    WeekNumber = e.WeekNumber,
                    NumberOfWorkouts = e.NumberOfWorkouts,
                    TotalTimeSpent = e.TotalTimeSpent,
                    IsCurrentWeek = e.IsCurrentWeek,
                    IsEnabled = true
                }));
            }

            return new Tuple<List<MovementProgramWeek>, List<Workout>, List<MovementProgramModel>, MovementProgramResponseDto>(entityList, workoutentityList, programs, response);
        }

        /// <summary>
        /// Tells whether the member has chosen an answer for every question of one set, the end set
        /// when isEnd is true and the other set otherwise. It compares counts: 5 questions with 5
        /// chosen answers gives true, and 4 chosen answers gives false. No chosen answers gives
        /// false, even when the set has no questions.
        /// </summary>
        public async Task<bool> CheckActivateQuestionsAsync(int memberId, bool isEnd = false)
        {
            // Questions and answers are loaded for the member first and split into the end or
            // non-end set in memory.
            var allQuestions = await _activeAteQuestionRepository.GetAllWithFilterAsync<ActiveAteQuestion>(e => e.MemberID == memberId);
            var questionsForMember = allQuestions.ToList();

            questionsForMember = questionsForMember.Where(g => g.IsEndQuestion == isEnd).ToList();
            var allAnswers = await _activeAteAnswerRepository.GetAllWithFilterAsync<ActiveAteAnswer>(e => e.MemberID == memberId);
            var answers = allAnswers.Where(h => h.IsEndAnswer == isEnd).ToList();

            var questionCount = questionsForMember.ToList().Count;
            // Only answers with HasAnswerBeenChosen count, and answers are not matched to
            // particular questions, so the result rests on counts alone.
            var answerCount = answers.Where(a => a.HasAnswerBeenChosen).ToList().Count;

            if (answerCount == 0)
            {
                
                return false;
            }

            if (answerCount == questionCount)
            {
                
                return true;
            }
            else
            {
                
                return false;
            }
        }


        /// <summary>
        /// Stores the items returned by CreateMovementProgramAsync, replacing the member's info
        /// row, weeks, workouts and workout child rows. entityList and response must come from the
        /// same call, since weeks are matched to entities by position. Any exception is logged and
        /// swallowed, so the caller gets no sign of failure and steps that already ran stay done.
        /// </summary>
        public async Task AddMovementProgramSqliteDataAsync(int memberId,
                                                List<MovementProgramWeek> entityList,
                                                List<Workout> workoutentityList,
                                                MovementProgramResponseDto response)
        {
            try
            {
                // AddMovementProgramInfoAsync catches its own errors, so a failure there is logged
                // and the weeks and workouts are still replaced.
                await AddMovementProgramInfoAsync(memberId, response.MovementProgram.ProgramID, response.MovementProgram.ProgramName, response.MovementProgram.ShortProgramName, response.MovementProgram.ProgramColour, response.MovementProgram.ProgressProgramID, response.MovementProgram.ProgressProgramText);

                // Read before the delete below, so these records name the old weeks whose workouts
                // are removed further down.
                var movementRecords = await _movementProgramRepository.GetAllWithFilterAsync<MovementProgramWeek>(e => e.MemberId == memberId);
                // With an empty entityList the old weeks are kept.
                if (entityList.Any())
                {
                    await _movementProgramRepository.BulkDeleteAsync(movementRecords);
                    await _movementProgramRepository.InsertBulkAsync(entityList);
                }
                if (workoutentityList.Any())
                {
                    // Old workouts are found through the old week Ids, and their child rows
                    // through those workouts' ActivityIds. Child rows are deleted first, then the
                    // old workouts, before the new workouts go in.
                    var programIds = movementRecords.Select(e => e.Id).ToList();
                    var workoutRecords = await _workoutRepository.GetAllWithFilterAsync<Workout>(e => programIds.Contains(e.MovementProgramId));
                    var workoutIds = workoutRecords.Select(e => e.ActivityId).ToList();

                    var bodyTargetRecords = await _bodyTargetRepository.GetAllWithFilterAsync<WorkoutBodyTarget>(e => workoutIds.Contains(e.WorkoutId));
                    var equipmentRecords = await _equipmentRepository.GetAllWithFilterAsync<WorkoutEquipment>(e => workoutIds.Contains(e.WorkoutId));
                    await _bodyTargetRepository.BulkDeleteAsync(bodyTargetRecords);
                    await _equipmentRepository.BulkDeleteAsync(equipmentRecords);
                    await _workoutRepository.BulkDeleteAsync(workoutRecords);
                    await _workoutRepository.InsertBulkAsync(workoutentityList);

                    // This index walks entityList in response order, so each week's workouts are
                    // found by the week Id built for it in CreateMovementProgramAsync.
                    var id = 0;

                    foreach (var movementWeek in response.MovementProgram.Weeks)
                    {
                        // A response with more weeks than entityList runs this index past its end,
                        // and the resulting exception lands in the catch below.
                        int programId = entityList[id++].Id;
                        var workouts = workoutentityList.Where(e => e.MovementProgramId == programId).ToList();
                        foreach (var movementWorkOut in movementWeek.Workouts)
                        {
                            // Workouts are matched by ActivityId inside their own week. A response
                            // workout with no match gets no child rows, and if two share an
                            // ActivityId both feed the first.
                            var workout = workouts.FirstOrDefault(e => e.ActivityId == movementWorkOut.ActivityId);
                            if (workout != null)
                            {
                                // Child rows store the workout's ActivityId, not its row Id,
                                // matching the lookups used when clearing data.
                                var workoutequipments = movementWorkOut.Equipments.Select(e => new WorkoutEquipment
                                {
                                    WorkoutId = workout.ActivityId,
                                    Description = e.Description
                                }).ToList();
                                await _equipmentRepository.InsertBulkAsync(workoutequipments);

                                var workoutbodytargets = movementWorkOut.BodyTargets.Select(e => new WorkoutBodyTarget
                                {
                                    WorkoutId = workout.ActivityId,
                                    Description = e.Description
                                }).ToList();
                                await _bodyTargetRepository.InsertBulkAsync(workoutbodytargets);

                                // Adding the saved rows to the in-memory workout means the
                                // caller's workoutentityList carries its equipment and body
                                // targets without a reload.
                                if (workoutequipments.Any())
                                {
                                    workout.Equipments.AddRange(workoutequipments);
                                }

                                if(workoutbodytargets.Any())
                                {
                                    workout.BodyTargets.AddRange(workoutbodytargets);
                                }                                
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var logger = new Logger();
                logger.LogException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the week display models from stored rows, each with IsEnabled true and its
        /// stored IsCurrentWeek; a member with no weeks gets an empty list. The intermediate copies
        /// keep Id, week number, counts, current flag and timestamp but not MemberId.
        /// </summary>
        public async Task<List<MovementProgramModel>> UpdateProgramListAsync(int memberId)
        {
            var entityList = new List<MovementProgramWeek>();
            var programs = new List<MovementProgramModel>();

            var entities = await _movementProgramRepository.GetAllWithFilterAsync<MovementProgramWeek>(e => e.MemberId == memberId);
            foreach (MovementProgramWeek movementWeek in entities)
            {
                var entity = new MovementProgramWeek
                {
                    Id = movementWeek.Id,
                    WeekNumber = movementWeek.WeekNumber,
                    NumberOfWorkouts = movementWeek.NumberOfWorkouts,
                    TotalTimeSpent = movementWeek.TotalTimeSpent,
                    IsCurrentWeek = movementWeek.IsCurrentWeek,
                    TimeStamp = movementWeek.TimeStamp
                };

                entityList.Add(entity);
            }

            if (entityList.Any(e => e.IsCurrentWeek))
            {
                programs.AddRange(entityList.Select(e => new MovementProgramModel
                {
                    Id = e.Id,
                    WeekNumber = e.WeekNumber,
                    NumberOfWorkouts = e.NumberOfWorkouts,
                    TotalTimeSpent = e.TotalTimeSpent,
                    IsCurrentWeek = e.IsCurrentWeek,
                    IsEnabled = true
                }));
            }
            else
            {
                programs.AddRange(entityList.Select(e => new MovementProgramModel
                {
                    Id = e.Id,
                    WeekNumber = e.WeekNumber,
                    NumberOfWorkouts = e.NumberOfWorkouts,
                    TotalTimeSpent = e.TotalTimeSpent,
                    IsCurrentWeek = e.IsCurrentWeek,
                    IsEnabled = true
                }));
            }

            return programs;
        }

        /// <summary>
        /// Removes the member's started flag once every workout in their weeks has IsCompleted set
        /// to any value, false included. With 12 workouts and 12 set the flag goes; with 11 set it
        /// stays. A member with no workouts gives 0 == 0, so the flag is removed then too.
        /// </summary>
        public async Task UpdateMovementProgramProgressAsync(int memberId)
        {
            var movementRecords = await _movementProgramRepository.GetAllWithFilterAsync(e => e.MemberId == memberId, e => e.Id);
            var programIds = movementRecords.Select(e => e.Id);
            var workoutRecords = await _workoutRepository.GetAllWithFilterAsync(e => programIds.Contains(e.MovementProgramId), e => e.Id);

            var completedWorkouts = workoutRecords.Count(e => e.IsCompleted.HasValue);
            if (completedWorkouts == workoutRecords.Count())
            {
                Preferences.Remove($"HasMovementProgramStarted-{memberId}");
            }
        }

        /// <summary>
        /// Looks up the workout by key and returns the week whose Id is that workout's
        /// MovementProgramId.
        /// </summary>
        public async Task<MovementProgramWeek> GetMovementProgramFromWorkoutAsync(int workoutId)
        {
            var workoutRecord = await _workoutRepository.GetAsync(workoutId);
            return await _movementProgramRepository.GetAsync(workoutRecord.MovementProgramId);
        }

        /// <summary>
        /// Deletes any info rows for the member and inserts one new row, so after a successful run
        /// the member has exactly one. Errors are logged and swallowed; if the insert fails after
        /// the delete, the member is left with no info row.
        /// </summary>
        public async Task AddMovementProgramInfoAsync(int memberId,int movementProgramID, string programName, string shortProgramName, string programColour, int progressProgramID, string progressProgramText)
        {
            try
            {
                var movementProgramRecords = await _movementProgramInfoRepository.GetAllWithFilterAsync<MovementProgramInfo>(e => e.MemberId == memberId);
                if (movementProgramRecords.Any())
                {
                    await _movementProgramInfoRepository.BulkDeleteAsync(movementProgramRecords);
                }
                var entity = new MovementProgramInfo
                {
                    MemberId = memberId,
                    MovementProgramId = movementProgramID,
                    ProgramName = programName,
                    ShortProgramName = shortProgramName,
                    ProgramColour = programColour,
                    ProgressProgramID = progressProgramID,
                    ProgressProgramText = progressProgramText,
                };
                await _movementProgramInfoRepository.InsertAsync(entity);

            }
            catch (Exception ex)
            {
                var logger = new Logger();
                logger.LogException(ex);
            }       
            

        }

        /// <summary>
        /// Reads the member's info rows in Id order and returns the first one's name, or an empty
        /// string when there are none. The other getters below follow the same pattern for their
        /// own fields.
        /// </summary>
        public async Task<string> GetProgramName(int memberID) 
        {

            var movementPrograms = await _movementProgramInfoRepository.GetAllWithFilterAsync(e => e.MemberId == memberID, e => e.Id);
            if (movementPrograms != null && movementPrograms.Count > 0)
            {
                return movementPrograms.First().ProgramName;
            }
            else
            {
                return string.Empty;
            }
                
        }

        public async Task<string> GetProgramColour(int memberID) 
        {

            var movementPrograms = await _movementProgramInfoRepository.GetAllWithFilterAsync(e => e.MemberId == memberID, e => e.Id);
            if (movementPrograms != null && movementPrograms.Count > 0)
            {
                return movementPrograms.First().ProgramColour;
            }
            else
            {
                return string.Empty;
            }                
        }

        /// <summary>
        /// With no info row this returns 0, the value CreateMovementProgramAsync treats as no
        /// progress program.
        /// </summary>
        public async Task<int> GetProgressProgramID(int memberID) 
        {

            var movementPrograms = await _movementProgramInfoRepository.GetAllWithFilterAsync(e => e.MemberId == memberID, e => e.Id);
            if (movementPrograms != null && movementPrograms.Count > 0)
            {
                return movementPrograms.First().ProgressProgramID;
            }
            else
            {
                return default;
            }                             
        }

        public async Task<string> GetProgressProgramText(int memberID) 
        {
            var movementPrograms = await _movementProgramInfoRepository.GetAllWithFilterAsync(e => e.MemberId == memberID, e => e.Id);
            if (movementPrograms != null && movementPrograms.Count > 0)
            {
                return movementPrograms.First().ProgressProgramText;
            }
            else
            {
                return string.Empty;
            }
            
             
        }

        /// <summary>
        /// Returns 0 when no info row is stored for the member.
        /// </summary>
        public async Task<int> GetMovementProgramID(int  memberID)
        {
            var movementPrograms = await _movementProgramInfoRepository.GetAllWithFilterAsync(e => e.MemberId == memberID, e => e.Id);
            if ( movementPrograms != null && movementPrograms.Count > 0)
            {
                return movementPrograms.First().MovementProgramId;
            }
            else
            {
                return default;
            }    

            
        }


        /// <summary>
        /// Returns an empty string, not null, when no info row is stored.
        /// </summary>
        public async Task<string> GetShortProgramName(int memberID) 
        {

            var movementPrograms = await _movementProgramInfoRepository.GetAllWithFilterAsync(e => e.MemberId == memberID, e => e.Id);
            if (movementPrograms != null && movementPrograms.Count > 0)
            {
                return movementPrograms.First().ShortProgramName;
            }
            else
            {
                return string.Empty;
            }             
        }
    }
}
