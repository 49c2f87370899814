-- Base.db: the app's music data, read by src/Framework/Service (sqlite-net, tables as the [Table] classes).
-- Remake it with:  rm -f Base.db && sqlite3 Base.db < Base.sql
CREATE TABLE KeyScales (Name varchar, NameFlat varchar, ScoreLine float, ScoreLineFlat float, Syllable varchar, SyllableFalt varchar, Step integer, Value varchar);
CREATE TABLE MidiMapper (Id varchar primary key, Name varchar, NameFlat varchar, ScoreLine float, ScoreLineFlat float, BaseName varchar, BaseNameFlat varchar, BaseStep integer, BaseScoreLine float, BaseScoreLineFlat float, Value integer);
CREATE TABLE MusicScales (Id varchar primary key, Name varchar, Value varchar, Sort integer);
CREATE TABLE Tunings (Id varchar primary key, Name varchar, Value varchar, Sort integer, Type integer);
CREATE TABLE Chord (Id varchar(36) primary key, Name varchar, Step integer, StepName varchar, StepNameFlat varchar, ScoreLine float, ScoreLineFlat float, GuitarType integer, Data varchar, Sort integer, Fret varchar);

-- 12 keys, C..B: the row index is the pitch class. Value is the key's major scale as row indexes; Syllable the label of i semitones.
INSERT INTO KeyScales VALUES ('C', 'C', 0, 0, '1', '1', 0, '[0,2,4,5,7,9,11]');
INSERT INTO KeyScales VALUES ('C#', 'Db', 0, 0, '#1', 'b2', 1, '[1,3,5,6,8,10,0]');
INSERT INTO KeyScales VALUES ('D', 'D', 0, 0, '2', '2', 2, '[2,4,6,7,9,11,1]');
INSERT INTO KeyScales VALUES ('D#', 'Eb', 0, 0, '#2', 'b3', 3, '[3,5,7,8,10,0,2]');
INSERT INTO KeyScales VALUES ('E', 'E', 0, 0, '3', '3', 4, '[4,6,8,9,11,1,3]');
INSERT INTO KeyScales VALUES ('F', 'F', 0, 0, '4', '4', 5, '[5,7,9,10,0,2,4]');
INSERT INTO KeyScales VALUES ('F#', 'Gb', 0, 0, '#4', 'b5', 6, '[6,8,10,11,1,3,5]');
INSERT INTO KeyScales VALUES ('G', 'G', 0, 0, '5', '5', 7, '[7,9,11,0,2,4,6]');
INSERT INTO KeyScales VALUES ('G#', 'Ab', 0, 0, '#5', 'b6', 8, '[8,10,0,1,3,5,7]');
INSERT INTO KeyScales VALUES ('A', 'A', 0, 0, '6', '6', 9, '[9,11,1,2,4,6,8]');
INSERT INTO KeyScales VALUES ('A#', 'Bb', 0, 0, '#6', 'b7', 10, '[10,0,2,3,5,7,9]');
INSERT INTO KeyScales VALUES ('B', 'B', 0, 0, '7', '7', 11, '[11,1,3,4,6,8,10]');

-- One row per semitone, MIDI 52 (E) to 98 (D), with no gaps.
INSERT INTO MidiMapper VALUES ('52', 'E', 'E', 0, 0, 'E', 'E', 4, 0, 0, 52);
INSERT INTO MidiMapper VALUES ('53', 'F', 'F', 0, 0, 'F', 'F', 5, 0, 0, 53);
INSERT INTO MidiMapper VALUES ('54', 'F#', 'Gb', 0, 0, 'F#', 'Gb', 6, 0, 0, 54);
INSERT INTO MidiMapper VALUES ('55', 'G', 'G', 0, 0, 'G', 'G', 7, 0, 0, 55);
INSERT INTO MidiMapper VALUES ('56', 'G#', 'Ab', 0, 0, 'G#', 'Ab', 8, 0, 0, 56);
INSERT INTO MidiMapper VALUES ('57', 'A', 'A', 0, 0, 'A', 'A', 9, 0, 0, 57);
INSERT INTO MidiMapper VALUES ('58', 'A#', 'Bb', 0, 0, 'A#', 'Bb', 10, 0, 0, 58);
INSERT INTO MidiMapper VALUES ('59', 'B', 'B', 0, 0, 'B', 'B', 11, 0, 0, 59);
INSERT INTO MidiMapper VALUES ('60', 'C', 'C', 0, 0, 'C', 'C', 0, 0, 0, 60);
INSERT INTO MidiMapper VALUES ('61', 'C#', 'Db', 0, 0, 'C#', 'Db', 1, 0, 0, 61);
INSERT INTO MidiMapper VALUES ('62', 'D', 'D', 0, 0, 'D', 'D', 2, 0, 0, 62);
INSERT INTO MidiMapper VALUES ('63', 'D#', 'Eb', 0, 0, 'D#', 'Eb', 3, 0, 0, 63);
INSERT INTO MidiMapper VALUES ('64', 'E', 'E', 0, 0, 'E', 'E', 4, 0, 0, 64);
INSERT INTO MidiMapper VALUES ('65', 'F', 'F', 0, 0, 'F', 'F', 5, 0, 0, 65);
INSERT INTO MidiMapper VALUES ('66', 'F#', 'Gb', 0, 0, 'F#', 'Gb', 6, 0, 0, 66);
INSERT INTO MidiMapper VALUES ('67', 'G', 'G', 0, 0, 'G', 'G', 7, 0, 0, 67);
INSERT INTO MidiMapper VALUES ('68', 'G#', 'Ab', 0, 0, 'G#', 'Ab', 8, 0, 0, 68);
INSERT INTO MidiMapper VALUES ('69', 'A', 'A', 0, 0, 'A', 'A', 9, 0, 0, 69);
INSERT INTO MidiMapper VALUES ('70', 'A#', 'Bb', 0, 0, 'A#', 'Bb', 10, 0, 0, 70);
INSERT INTO MidiMapper VALUES ('71', 'B', 'B', 0, 0, 'B', 'B', 11, 0, 0, 71);
INSERT INTO MidiMapper VALUES ('72', 'C', 'C', 0, 0, 'C', 'C', 0, 0, 0, 72);
INSERT INTO MidiMapper VALUES ('73', 'C#', 'Db', 0, 0, 'C#', 'Db', 1, 0, 0, 73);
INSERT INTO MidiMapper VALUES ('74', 'D', 'D', 0, 0, 'D', 'D', 2, 0, 0, 74);
INSERT INTO MidiMapper VALUES ('75', 'D#', 'Eb', 0, 0, 'D#', 'Eb', 3, 0, 0, 75);
INSERT INTO MidiMapper VALUES ('76', 'E', 'E', 0, 0, 'E', 'E', 4, 0, 0, 76);
INSERT INTO MidiMapper VALUES ('77', 'F', 'F', 0, 0, 'F', 'F', 5, 0, 0, 77);
INSERT INTO MidiMapper VALUES ('78', 'F#', 'Gb', 0, 0, 'F#', 'Gb', 6, 0, 0, 78);
INSERT INTO MidiMapper VALUES ('79', 'G', 'G', 0, 0, 'G', 'G', 7, 0, 0, 79);
INSERT INTO MidiMapper VALUES ('80', 'G#', 'Ab', 0, 0, 'G#', 'Ab', 8, 0, 0, 80);
INSERT INTO MidiMapper VALUES ('81', 'A', 'A', 0, 0, 'A', 'A', 9, 0, 0, 81);
INSERT INTO MidiMapper VALUES ('82', 'A#', 'Bb', 0, 0, 'A#', 'Bb', 10, 0, 0, 82);
INSERT INTO MidiMapper VALUES ('83', 'B', 'B', 0, 0, 'B', 'B', 11, 0, 0, 83);
INSERT INTO MidiMapper VALUES ('84', 'C', 'C', 0, 0, 'C', 'C', 0, 0, 0, 84);
INSERT INTO MidiMapper VALUES ('85', 'C#', 'Db', 0, 0, 'C#', 'Db', 1, 0, 0, 85);
INSERT INTO MidiMapper VALUES ('86', 'D', 'D', 0, 0, 'D', 'D', 2, 0, 0, 86);
INSERT INTO MidiMapper VALUES ('87', 'D#', 'Eb', 0, 0, 'D#', 'Eb', 3, 0, 0, 87);
INSERT INTO MidiMapper VALUES ('88', 'E', 'E', 0, 0, 'E', 'E', 4, 0, 0, 88);
INSERT INTO MidiMapper VALUES ('89', 'F', 'F', 0, 0, 'F', 'F', 5, 0, 0, 89);
INSERT INTO MidiMapper VALUES ('90', 'F#', 'Gb', 0, 0, 'F#', 'Gb', 6, 0, 0, 90);
INSERT INTO MidiMapper VALUES ('91', 'G', 'G', 0, 0, 'G', 'G', 7, 0, 0, 91);
INSERT INTO MidiMapper VALUES ('92', 'G#', 'Ab', 0, 0, 'G#', 'Ab', 8, 0, 0, 92);
INSERT INTO MidiMapper VALUES ('93', 'A', 'A', 0, 0, 'A', 'A', 9, 0, 0, 93);
INSERT INTO MidiMapper VALUES ('94', 'A#', 'Bb', 0, 0, 'A#', 'Bb', 10, 0, 0, 94);
INSERT INTO MidiMapper VALUES ('95', 'B', 'B', 0, 0, 'B', 'B', 11, 0, 0, 95);
INSERT INTO MidiMapper VALUES ('96', 'C', 'C', 0, 0, 'C', 'C', 0, 0, 0, 96);
INSERT INTO MidiMapper VALUES ('97', 'C#', 'Db', 0, 0, 'C#', 'Db', 1, 0, 0, 97);
INSERT INTO MidiMapper VALUES ('98', 'D', 'D', 0, 0, 'D', 'D', 2, 0, 0, 98);

-- Value: 12 booleans, slot i = i semitones above the root.
INSERT INTO MusicScales VALUES ('1', '大调', '[true,false,true,false,true,true,false,true,false,true,false,true]', 1);
INSERT INTO MusicScales VALUES ('2', '自然小调', '[true,false,true,true,false,true,false,true,true,false,true,false]', 2);
INSERT INTO MusicScales VALUES ('3', '和声小调', '[true,false,true,true,false,true,false,true,true,false,false,true]', 3);
INSERT INTO MusicScales VALUES ('4', '大调五声', '[true,false,true,false,true,false,false,true,false,true,false,false]', 4);
INSERT INTO MusicScales VALUES ('5', '小调五声', '[true,false,false,true,false,true,false,true,false,false,true,false]', 5);
INSERT INTO MusicScales VALUES ('6', '布鲁斯', '[true,false,false,true,false,true,true,true,false,false,true,false]', 6);

-- Open strings low to high as MIDI values; each value and value + 22 are in MidiMapper. Type 0 = guitar.
INSERT INTO Tunings VALUES ('1', '标准', '[52,57,62,67,71,76]', 1, 0);
INSERT INTO Tunings VALUES ('2', '开放E', '[52,59,64,68,71,76]', 2, 0);

-- Chords of every key. Fret: the starting fret of each position, ascending. Data: per position the notes
-- [fret (-1 muted), string (0 low E .. 5 high E), finger (0 no label)]; open strings are left out.
INSERT INTO Chord VALUES ('9c1d71f9-4ddd-5b1c-a411-90a9b7dee52d', 'maj', 0, 'C', 'C', 0, 0, 0, '[[[-1,0,0],[3,1,3],[2,2,2],[1,4,1]],[[-1,0,0],[3,1,1],[5,2,3],[5,3,3],[5,4,3],[3,5,1]]]', 1, '[[1],[3]]');
INSERT INTO Chord VALUES ('b707d5c3-d13e-562b-969e-ad06c2362cc4', 'maj', 1, 'C#', 'Db', 0, 0, 0, '[[[-1,0,0],[4,1,1],[6,2,3],[6,3,3],[6,4,3],[4,5,1]],[[9,0,1],[11,1,3],[11,2,4],[10,3,2],[9,4,1],[9,5,1]]]', 1, '[[4],[9]]');
INSERT INTO Chord VALUES ('22dd24a5-c385-599d-9f04-788f7679fb51', 'maj', 2, 'D', 'D', 0, 0, 0, '[[[-1,0,0],[-1,1,0],[2,3,1],[3,4,3],[2,5,2]],[[-1,0,0],[5,1,1],[7,2,3],[7,3,3],[7,4,3],[5,5,1]]]', 1, '[[1],[5]]');
INSERT INTO Chord VALUES ('bc4c767c-f571-5bf8-a474-b65d7d06cebe', 'maj', 3, 'D#', 'Eb', 0, 0, 0, '[[[-1,0,0],[6,1,1],[8,2,3],[8,3,3],[8,4,3],[6,5,1]],[[11,0,1],[13,1,3],[13,2,4],[12,3,2],[11,4,1],[11,5,1]]]', 1, '[[6],[11]]');
INSERT INTO Chord VALUES ('5b2184a6-61be-55cb-8394-a1f533dc32f5', 'maj', 4, 'E', 'E', 0, 0, 0, '[[[2,1,2],[2,2,3],[1,3,1]],[[-1,0,0],[7,1,1],[9,2,3],[9,3,3],[9,4,3],[7,5,1]]]', 1, '[[1],[7]]');
INSERT INTO Chord VALUES ('0625b80b-a317-56e1-8d1b-97e4beb1da14', 'maj', 5, 'F', 'F', 0, 0, 0, '[[[1,0,1],[3,1,3],[3,2,4],[2,3,2],[1,4,1],[1,5,1]],[[-1,0,0],[8,1,1],[10,2,3],[10,3,3],[10,4,3],[8,5,1]]]', 1, '[[1],[8]]');
INSERT INTO Chord VALUES ('f3dfdd82-f2b2-5cee-b94f-1acec9368511', 'maj', 6, 'F#', 'Gb', 0, 0, 0, '[[[2,0,1],[4,1,3],[4,2,4],[3,3,2],[2,4,1],[2,5,1]],[[-1,0,0],[9,1,1],[11,2,3],[11,3,3],[11,4,3],[9,5,1]]]', 1, '[[2],[9]]');
INSERT INTO Chord VALUES ('a6e487de-8541-50c7-94d1-cff7a4f40552', 'maj', 7, 'G', 'G', 0, 0, 0, '[[[3,0,2],[2,1,1],[3,5,3]],[[3,0,1],[5,1,3],[5,2,4],[4,3,2],[3,4,1],[3,5,1]]]', 1, '[[1],[3]]');
INSERT INTO Chord VALUES ('da65015b-d6e4-5971-9999-3bdc80fd84b2', 'maj', 8, 'G#', 'Ab', 0, 0, 0, '[[[4,0,1],[6,1,3],[6,2,4],[5,3,2],[4,4,1],[4,5,1]],[[-1,0,0],[11,1,1],[13,2,3],[13,3,3],[13,4,3],[11,5,1]]]', 1, '[[4],[11]]');
INSERT INTO Chord VALUES ('02bd9454-d9fe-5c16-8e23-6ea83a9ca577', 'maj', 9, 'A', 'A', 0, 0, 0, '[[[-1,0,0],[2,2,1],[2,3,2],[2,4,3]],[[5,0,1],[7,1,3],[7,2,4],[6,3,2],[5,4,1],[5,5,1]]]', 1, '[[1],[5]]');
INSERT INTO Chord VALUES ('d8c41cc3-96c6-5049-89f1-6c1b1c973d7f', 'maj', 10, 'A#', 'Bb', 0, 0, 0, '[[[-1,0,0],[1,1,1],[3,2,3],[3,3,3],[3,4,3],[1,5,1]],[[6,0,1],[8,1,3],[8,2,4],[7,3,2],[6,4,1],[6,5,1]]]', 1, '[[1],[6]]');
INSERT INTO Chord VALUES ('c5e3ae33-37f4-5027-8f57-9b683d363b5c', 'maj', 11, 'B', 'B', 0, 0, 0, '[[[-1,0,0],[2,1,1],[4,2,3],[4,3,3],[4,4,3],[2,5,1]],[[7,0,1],[9,1,3],[9,2,4],[8,3,2],[7,4,1],[7,5,1]]]', 1, '[[2],[7]]');
INSERT INTO Chord VALUES ('7770ceac-be28-5629-8e50-8c443d3921c7', 'm', 0, 'C', 'C', 0, 0, 0, '[[[-1,0,0],[3,1,1],[5,2,3],[5,3,4],[4,4,2],[3,5,1]],[[8,0,1],[10,1,3],[10,2,4],[8,3,1],[8,4,1],[8,5,1]]]', 2, '[[3],[8]]');
INSERT INTO Chord VALUES ('98341593-0f4d-5536-a4d6-4e5e7b477553', 'm', 1, 'C#', 'Db', 0, 0, 0, '[[[-1,0,0],[4,1,1],[6,2,3],[6,3,4],[5,4,2],[4,5,1]],[[9,0,1],[11,1,3],[11,2,4],[9,3,1],[9,4,1],[9,5,1]]]', 2, '[[4],[9]]');
INSERT INTO Chord VALUES ('8f2bf150-bfc8-5085-89a0-1929fab4af64', 'm', 2, 'D', 'D', 0, 0, 0, '[[[-1,0,0],[-1,1,0],[2,3,2],[3,4,3],[1,5,1]],[[-1,0,0],[5,1,1],[7,2,3],[7,3,4],[6,4,2],[5,5,1]]]', 2, '[[1],[5]]');
INSERT INTO Chord VALUES ('d537639d-6184-5500-935c-fbb345200175', 'm', 3, 'D#', 'Eb', 0, 0, 0, '[[[-1,0,0],[6,1,1],[8,2,3],[8,3,4],[7,4,2],[6,5,1]],[[11,0,1],[13,1,3],[13,2,4],[11,3,1],[11,4,1],[11,5,1]]]', 2, '[[6],[11]]');
INSERT INTO Chord VALUES ('233c074a-cbf1-5ffe-af0e-afd7a96a7b0a', 'm', 4, 'E', 'E', 0, 0, 0, '[[[2,1,2],[2,2,3]],[[-1,0,0],[7,1,1],[9,2,3],[9,3,4],[8,4,2],[7,5,1]]]', 2, '[[1],[7]]');
INSERT INTO Chord VALUES ('833c653e-6262-5be7-827a-38b651be84f1', 'm', 5, 'F', 'F', 0, 0, 0, '[[[1,0,1],[3,1,3],[3,2,4],[1,3,1],[1,4,1],[1,5,1]],[[-1,0,0],[8,1,1],[10,2,3],[10,3,4],[9,4,2],[8,5,1]]]', 2, '[[1],[8]]');
INSERT INTO Chord VALUES ('79ffc600-6716-5adb-a482-a2ebac0ec472', 'm', 6, 'F#', 'Gb', 0, 0, 0, '[[[2,0,1],[4,1,3],[4,2,4],[2,3,1],[2,4,1],[2,5,1]],[[-1,0,0],[9,1,1],[11,2,3],[11,3,4],[10,4,2],[9,5,1]]]', 2, '[[2],[9]]');
INSERT INTO Chord VALUES ('980e5fa7-6ee8-50fe-b797-01d0a21924b1', 'm', 7, 'G', 'G', 0, 0, 0, '[[[3,0,1],[5,1,3],[5,2,4],[3,3,1],[3,4,1],[3,5,1]],[[-1,0,0],[10,1,1],[12,2,3],[12,3,4],[11,4,2],[10,5,1]]]', 2, '[[3],[10]]');
INSERT INTO Chord VALUES ('7454317f-23fd-5a48-980b-b603318c0edf', 'm', 8, 'G#', 'Ab', 0, 0, 0, '[[[4,0,1],[6,1,3],[6,2,4],[4,3,1],[4,4,1],[4,5,1]],[[-1,0,0],[11,1,1],[13,2,3],[13,3,4],[12,4,2],[11,5,1]]]', 2, '[[4],[11]]');
INSERT INTO Chord VALUES ('349a7670-21d4-53c5-b928-969112606388', 'm', 9, 'A', 'A', 0, 0, 0, '[[[-1,0,0],[2,2,2],[2,3,3],[1,4,1]],[[5,0,1],[7,1,3],[7,2,4],[5,3,1],[5,4,1],[5,5,1]]]', 2, '[[1],[5]]');
INSERT INTO Chord VALUES ('16ecbc3e-72ef-5449-9ec1-b43a8d53e012', 'm', 10, 'A#', 'Bb', 0, 0, 0, '[[[-1,0,0],[1,1,1],[3,2,3],[3,3,4],[2,4,2],[1,5,1]],[[6,0,1],[8,1,3],[8,2,4],[6,3,1],[6,4,1],[6,5,1]]]', 2, '[[1],[6]]');
INSERT INTO Chord VALUES ('7946f7ef-e9f6-5c35-a400-9133b333e31a', 'm', 11, 'B', 'B', 0, 0, 0, '[[[-1,0,0],[2,1,1],[4,2,3],[4,3,4],[3,4,2],[2,5,1]],[[7,0,1],[9,1,3],[9,2,4],[7,3,1],[7,4,1],[7,5,1]]]', 2, '[[2],[7]]');
